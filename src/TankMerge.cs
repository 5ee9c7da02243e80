/*
 * Lets the player drag a tank between numbered slots and resolves the drop: move into an empty
 * slot, swap with a different tank, merge with an identical one into the next level, or hand it to
 * a trash popup. Shared state lives in Plantform, where plantforms_go maps each slot index to what
 * sits there and goState marks each slot idle, moving or merging, blocking other drags. Slots
 * above 9 are firing slots where the tank shoots and aims at bricks; lower slots keep it idle.
 * After each change the layout is saved through Plantform.SaveFort, and initPos records where a
 * rejected drop sends the tank back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class TankMerge : MonoBehaviour
{
    GameObject canvas;
    /// <summary>
    /// World position the tank returns to when a drop is rejected; updated after each move or swap.
    /// </summary>
    [HideInInspector]
    public Vector3 initPos;
    ShootBall shootBall;
    Plantform plantform;
    FortGenerate fortGenerate;
    [HideInInspector]
    public TankController tankController;
    /// <summary>
    /// Index of the slot this tank occupies, kept in step with plantforms_go by moves, swaps and
    /// ClearSelf.
    /// </summary>
    [HideInInspector]
    public int plantformIndex;

    /// <summary>
    /// Cleared on each mouse-up and restored 0.2 s later by MouseCD, so rapid clicks are ignored.
    /// </summary>
    bool mouseCD = true;

    // Start is called before the first frame update
    void Start()
    {
        canvas = GameObject.Find("Canvas");
        // Shooting is switched on the RealTank child, so that child must carry a ShootBall.
        shootBall = transform.Find("RealTank").GetComponent<ShootBall>();
        fortGenerate = FortGenerate.Instance;
        plantform = Plantform.Instance;
        tankController = GetComponent<TankController>();
    }

    void OnMouseDrag()
    {
        // No dragging during the cooldown, while paused, or while this slot is merging.
        if (!mouseCD || Time.timeScale == 0 || plantform.goState[plantformIndex] == 2)
        {
            return;
        }

        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Follows the pointer at a fixed z of 89.
        Vector3 objPos = new Vector3(mousePos.x, mousePos.y, 89f);
        transform.position = objPos;
    }

    void OnMouseDown()
    {
        if (!mouseCD || Time.timeScale == 0)
        {
            return;
        }

        //正在移动的不能正在鼠标悬浮
        if (plantform.goState[plantformIndex] != 0)
        {
            return;
        }

        //状态码 0 其他     1 正在移动        2 正在合成
        plantform.goState[plantformIndex] = 1;

        // A tank lifted from a firing slot stops aiming and shooting for the drag; the drop or
        // ResetFort restores it.
        if (plantformIndex > 9)
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;
        }
    }

    void OnMouseUp()
    {
        if (!mouseCD || Time.timeScale == 0 || plantform.goState[plantformIndex] == 2)
        {
            return;
        }

        // The cooldown starts before any branch, so even a rejected drop blocks input for 0.2 s.
        mouseCD = false;
        StartCoroutine("MouseCD");

        // The drop target is the UI element under the pointer on Canvas, not a physics collider.
        GameObject goUI = GetOverUI();

        if (goUI != null && goUI.tag == "plantform")
        {
            // Same name parse as for packages: plantform12 gives 12.
            int nextPlantIndex = int.Parse(goUI.name.Split(new string[] { "form" }, System.StringSplitOptions.None)[1]);

            //新位置为空 直接调整位置
            if (plantform.plantforms_go[nextPlantIndex] == null)
            {
                // Kept so CorrectRotation gets the old slot after plantformIndex is overwritten.
                int lastIndex = plantformIndex;

                plantform.plantforms_go[nextPlantIndex] = this.transform;
                plantform.plantforms_go[plantformIndex] = null;

                plantform.goState[nextPlantIndex] = 0;
                plantform.goState[plantformIndex] = 0;

                // Saved after both slot entries change, so the stored layout holds the tank only
                // at its new slot.
                plantform.SaveFort();

                plantformIndex = nextPlantIndex;

                //直接设过去
                if (nextPlantIndex > 9)
                {
                    // Firing slots add a per-slot offset from PlantformPos to the slot's world
                    // position.
                    this.transform.position = goUI.transform.parent.TransformPoint(goUI.transform.localPosition) + PlantformPos(goUI);

                    shootBall.shootSwitch = true;

                    // The first drop into a firing slot ends the drag guide: the flag is set, a
                    // brick is generated and the hints are hidden.
                    if (PlayerPrefs.GetInt("DeagGuide") == 0)
                    {
                        PlayerPrefs.SetInt("DeagGuide", 1);
                        BrickGenerate.Instance.GenerateNewBrick();
                        Progress.Instance.guide.SetActive(false);
                        if (GuideManager.Instance)
                        {
                            GuideManager.Instance.dragFinger.SetActive(false);
                        }
                    }
                    transform.localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);
                    tankController.AimNearestBrick();
                }
                else
                {
                    // Storage slots place the tank 12 units below the slot in its parent's local
                    // space.
                    this.transform.position = goUI.transform.parent.TransformPoint(goUI.transform.localPosition + new Vector3(0, -12f, -1f));
                    tankController.StopAimNearestBrick();
                    shootBall.shootSwitch = false;

                    CorrectRotation(lastIndex, this.transform);

                    transform.localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);
                }

                this.transform.localPosition += new Vector3(0, 0, -100);
                // Taken after the z shift, so ResetFort returns the tank to exactly this spot.
                initPos = this.transform.position;

                //合成引导Deag
                if (PlayerPrefs.GetInt("DeagGuide") == 0)
                {
                    // Reached only when the flag is still 0, meaning the tank went to a storage
                    // slot, so the hint is shown at its new spot.
                    Progress.Instance.guide.SetActive(true);
                    GuideManager.Instance.DragGuide(this.transform.position);
                }
            }
            //新位上有其他
            else
            {
                //进包
                if (plantform.plantforms_go[nextPlantIndex].name.Contains("Package"))
                {
                    // A package slot can't take a tank, so the drop is undone.
                    ResetFort();
                    return;
                }

                //状态码 0 其他     1 正在移动        2 正在合成
                if (plantform.goState[nextPlantIndex] != 0)
                {
                    // A target being dragged or merged is left alone; dropping back on its own
                    // slot also ends here, since that slot is at 1.
                    ResetFort();
                    return;
                }

                Transform nextFort = plantform.plantforms_go[nextPlantIndex];
                // The target's level, read from its RealTank child, also serves as the forts index
                // of the next level.
                int nextFortLevel = nextFort.Find("RealTank").GetComponent<ShootBall>().fortLv;

                //合成
                if (nextFort.name == this.name)
                {
                    //满级无法合成
                    if (nextFortLevel == plantform.forts.Length)
                    {
                        // fortLv equal to forts.Length is the top level: forts[fortLv] would be
                        // past the end, so there is no merge.
                        ResetFort();
                        return;
                    }

                    //原地不合
                    if (nextPlantIndex == plantformIndex)
                    {
                        ResetFort();
                        return;
                    }

                    // Both slots go to state 2, so neither tank can be dragged or targeted during
                    // the animation.
                    plantform.goState[nextPlantIndex] = 2;
                    plantform.goState[plantformIndex] = 2;

                    AudioManager.Instance.PlayAudio("mergeFortAudio");

                    Vector3 nextPos = nextFort.position;

                    // The target nudges 0.5 left and back while this tank comes in from 0.5 right,
                    // so they meet at nextPos.
                    nextFort.DOMove(nextPos - new Vector3(0.5f, 0, 0f), 0.15f).OnComplete(() => {

                        nextFort.DOMove(nextPos, 0.2f);
                    });

                    transform.DOMove(nextPos + new Vector3(0.5f, 0, 0), 0.15f).OnComplete(() => {

                        transform.DOMove(nextPos, 0.2f).OnComplete(()=> {

                            MergeEffect(nextPos + new Vector3(0, 0.2f, 0));

                            // States are cleared and this tank's slot emptied before GenerateFort
                            // builds the next level in the target slot.
                            plantform.goState[nextPlantIndex] = 0;
                            plantform.goState[plantformIndex] = 0;

                            plantform.plantforms_go[plantformIndex] = null;

                            // Example: merging two level-3 tanks uses forts[3], the fourth prefab,
                            // so the result is level 4.
                            GameObject fortGo = fortGenerate.GenerateFort(nextPlantIndex, plantform.forts[nextFortLevel].gameObject);

                            plantform.SaveFort();

                            //记录彩钻等级
                            if (nextFortLevel + 1 > PlayerPrefs.GetInt("maxFortLv", 1))
                            {
                                // A new highest level is reported, stored as maxFortLv, sets
                                // FreeBuy and opens the merge popup; maxFortLv also picks package
                                // levels in PackageManager.
                                TTADManager.Instance.Update_Level(nextFortLevel + 1);

                                PlayerPrefs.SetInt("maxFortLv", nextFortLevel + 1);

                                PlayerPrefs.SetInt("FreeBuy", 1);

                                ShootShop.Instance.startAdCheck();


                                Instantiate(PopManager.Instance.MergePop, GameObject.Find("CanvasTop").transform);
                            }

                            // Both old tanks are destroyed only after the new one is generated.
                            Destroy(nextFort.gameObject);
                            Destroy(this.gameObject);

                            //引导merge
                            if (PlayerPrefs.GetInt("MergeGuide") == 0)
                            {
                                PlayerPrefs.SetInt("MergeGuide", 1);
                                Progress.Instance.guide.SetActive(true);
                                GuideManager.Instance.DragGuide(fortGo.transform.position);
                            }

                            //引导aim
                            if (nextFortLevel == 2 && PlayerPrefs.GetInt("AimGuide") == 0)
                            {
                                // nextFortLevel 2 means a new level-3 tank; the AimGuide flag is
                                // not written here.
                                Progress.Instance.guide.SetActive(true);
                                GuideManager.Instance.AimGuide();
                                LevelMode.Instance.CheckChallengeAfter();
                            }

                            //引导challenge
                            if (nextFortLevel == 6 && PlayerPrefs.GetInt("ChallengeGuide") == 0)
                            {
                                // nextFortLevel 6 means a new level-7 tank; setting the flag to 2
                                // shows this guide once.
                                PlayerPrefs.SetInt("ChallengeGuide", 2);
                                Progress.Instance.guide.SetActive(true);
                                GuideManager.Instance.ChallangeGuide();
                            }
                        });
                    });
                }
                //置换
                else
                {
                    // Swap: each tank takes the other's slot index and plantforms_go entry before
                    // either is moved.
                    TankMerge nextTankMerge = plantform.plantforms_go[nextPlantIndex].GetComponent<TankMerge>();
                    plantform.plantforms_go[plantformIndex] = plantform.plantforms_go[nextPlantIndex];
                    plantform.plantforms_go[nextPlantIndex] = this.transform;

                    int lastIndex = plantformIndex;
                    plantformIndex = nextPlantIndex;
                    nextTankMerge.plantformIndex = lastIndex;

                    plantform.goState[lastIndex] = 0;
                    plantform.goState[plantformIndex] = 0;

                   
                    // This tank is placed and armed by the type of its new slot.
                    if (nextPlantIndex > 9)
                    {
                        shootBall.shootSwitch = true;
                        transform.localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);
                        this.transform.position = goUI.transform.parent.TransformPoint(goUI.transform.localPosition) + PlantformPos(goUI);
                        this.transform.localPosition += new Vector3(0, 0, -100);
                        initPos = this.transform.position;
                        tankController.AimNearestBrick();
                    }
                    else
                    {
                        tankController.StopAimNearestBrick();
                        shootBall.shootSwitch = false;
                        transform.localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);
                        CorrectRotation(lastIndex, this.transform);
                        this.transform.position = goUI.transform.parent.TransformPoint(goUI.transform.localPosition + new Vector3(0, -12f, -1f));
                        this.transform.localPosition += new Vector3(0, 0, -100);
                        initPos = this.transform.position;
                    }

                    // The other tank is placed by the type of the slot it now holds, anchored on
                    // plantforms[lastIndex] since no UI hit exists for it.
                    if (lastIndex > 9)
                    {
                        nextTankMerge.shootBall.shootSwitch = true;
                        plantform.plantforms_go[lastIndex].localScale = new Vector3(fortGenerate.plantformSize, fortGenerate.plantformSize, 1);
                        plantform.plantforms_go[lastIndex].position = plantform.plantforms[lastIndex].parent.TransformPoint(plantform.plantforms[lastIndex].localPosition) + PlantformPos(plantform.plantforms[lastIndex].gameObject);
                        plantform.plantforms_go[lastIndex].localPosition += new Vector3(0, 0, -100);
                        nextTankMerge.initPos = plantform.plantforms_go[lastIndex].position;
                        nextTankMerge.tankController.AimNearestBrick();
                    }
                    else
                    {
                        nextTankMerge.tankController.StopAimNearestBrick();
                        nextTankMerge.shootBall.shootSwitch = false;
                        plantform.plantforms_go[lastIndex].localScale = new Vector3(fortGenerate.spaceSize, fortGenerate.spaceSize, 1);
                        CorrectRotation(nextPlantIndex, plantform.plantforms_go[lastIndex]);
                        plantform.plantforms_go[lastIndex].position = plantform.plantforms[lastIndex].parent.TransformPoint(plantform.plantforms[lastIndex].localPosition + new Vector3(0, -12f, -1f));
                        plantform.plantforms_go[lastIndex].localPosition += new Vector3(0, 0, -100);
                        nextTankMerge.initPos = plantform.plantforms_go[lastIndex].position;
                    }

                   
                    // Saved once both tanks are in place.
                    plantform.SaveFort();
                }
            }
        }
        else if (goUI != null && goUI.name == "trashcan")
        {
            // Fills the prefab's TrashPop with this tank and its level index, then instantiates it
            // on CanvasTop; the tank stays where dropped with slot state 1.
            TrashPop t = PopManager.Instance.TrashcanPop.GetComponent<TrashPop>();
            t.tankMerge = this;
            // For a name such as fort5(Clone): splitting on fort gives 5(Clone), splitting on (C
            // gives 5, minus 1 gives 4.
            t.fortIndex = int.Parse(transform.name.Split(new string[] { "fort" }, System.StringSplitOptions.None)[1].Split(new string[] { "(C" }, System.StringSplitOptions.None)[0])-1;
            Instantiate(PopManager.Instance.TrashcanPop, GameObject.Find("CanvasTop").transform);
        }
        else
        {
            ResetFort();
        }
    }

    /// <summary>
    /// Empties the slot, frees its state, destroys the tank and saves the layout.
    /// </summary>
    public void ClearSelf()
    {
        plantform.plantforms_go[plantformIndex] = null;
        plantform.goState[plantformIndex] = 0;

        Destroy(this.gameObject);

        plantform.SaveFort();
    }

    /// <summary>
    /// Like ResetFort, but a tank back in a storage slot also has its local rotation zeroed.
    /// </summary>
    public void ResetSelf()
    {
        transform.position = initPos;
        plantform.goState[plantformIndex] = 0;

        if (plantformIndex > 9)
        {
            shootBall.shootSwitch = true;
            tankController.AimNearestBrick();
        }
        else
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;
            transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    /// <summary>
    /// Extra offset for firing slots 10 to 14; 13 shifts 0.1 right, 14 shifts 0.1 left, any other
    /// slot gets none.
    /// </summary>
    Vector3 PlantformPos(GameObject go)
    {
        if (go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return new Vector3(0f, 0.21f, 0);
        }
        else if (go.name == "plantform13")
        {
            return new Vector3(0.1f, 0.21f, 0);
        }
        else if (go.name == "plantform14")
        {
            return new Vector3(-0.1f, 0.21f, 0);
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Rotation per firing slot: 13 gets -45 and 14 gets +45 degrees about z, the rest none.
    /// </summary>
    Quaternion PlantformQua(GameObject go)
    {
        if (go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return Quaternion.Euler(0, 0, 0);
        }
        else if (go.name == "plantform13")
        {
            return Quaternion.Euler(0, 0, -45);
        }
        else if (go.name == "plantform14")
        {
            return Quaternion.Euler(0, 0, 45);
        }
        return Quaternion.identity;
    }

    //获取鼠标所处UI
    public GameObject GetOverUI()
    {
        // Raycasts only Canvas's GraphicRaycaster, so elements on other canvases are not hit.
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;

        GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();

        raycaster.Raycast(pointerEventData, results);
        if (results.Count != 0)
        {
            // The first hit is the target; null means the pointer is over no UI on Canvas.
            return results[0].gameObject;
        }
        return null;
    }

    void MergeEffect(Vector3 pos)
    {
        // The effect object is destroyed after 2 seconds.
        Destroy(Instantiate(PSManager.Instance.LevelUp, pos, Quaternion.identity), 2f);
    }

    IEnumerator MouseCD()
    {
        // Real time, so the cooldown ends even while timeScale is 0.
        yield return new WaitForSecondsRealtime(0.2f);
        mouseCD = true;
    }

    /// <summary>
    /// Undoes a drag: back to initPos, slot state 0, shooting and aiming restored only in firing
    /// slots.
    /// </summary>
    public void ResetFort()
    {
        transform.position = initPos;
        plantform.goState[plantformIndex] = 0;

        if (plantformIndex > 9)
        {
            shootBall.shootSwitch = true;
            tankController.AimNearestBrick();
        }
        else
        {
            tankController.StopAimNearestBrick();
            shootBall.shootSwitch = false;
        }
    }

    void CorrectRotation(int index, Transform trans)
    {
        // eulerAngles.z lies in 0 to 360 and the cast truncates: 44.7 becomes 44, within 2 of 45,
        // so the tank gets -45 locally to cancel the tilt; 315 is the same tilt the other way.
        int parentAngle = (int)trans.parent.eulerAngles.z;
        if (Mathf.Abs(parentAngle - 45) < 2)
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, -45));
        }
        else if (Mathf.Abs(parentAngle - 315) < 2)
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
        }
        else
        {
            trans.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
    }
}
