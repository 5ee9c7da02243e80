/*
 * Places tank prefabs onto the slot transforms held by Plantform and keeps Plantform's parallel
 * arrays in step while each new fort animates in. Both GenerateFort overloads instantiate the
 * prefab, register it in plantforms_go, set its goState to 2, parent it to the slot and disable
 * its collider. A DOTween scale tween then grows it from zero, and its callback records initPos
 * and plantformIndex, sets goState back to 0 and re-enables the collider. Slots 0 to 9 use
 * spaceSize and a fixed local position, while higher slots use plantformSize and a name-based
 * world offset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FortGenerate : MonoBehaviour
{
    private Plantform plantform;
    private Transform targetPlantform;
    [HideInInspector]
    public float spaceSize; // 车台大小
    [HideInInspector]
    public float plantformSize;//车位大小
    private static FortGenerate instance;

    public static FortGenerate Instance
    {
        get { return instance; }
    }
    private void Awake()
    {
        instance = this;
        // Awake assigns both sizes, so values serialized on the component are overwritten before
        // any fort is built.
        spaceSize = 130;
        plantformSize = 150;
    }
    // Start is called before the first frame update
    void Start()
    {
        // Plantform sets its instance in its own Awake, and every Awake runs before any Start, so
        // the reference is ready here.
        plantform = Plantform.Instance;

    }

    // Update is called once per frame
    void Update()
    {
        // In development builds only, pressing D clears every PlayerPrefs key, including the saved
        // forts and league values.
        if (Input.GetKeyDown(KeyCode.D) && Debug.isDebugBuild)
        {
            PlayerPrefs.DeleteAll();
        }

    }

    /// <summary>
    /// Waits 0.2 seconds, then sends every TankMerge in the scene back through ResetFort.
    /// </summary>
    IEnumerator resetFortDelay()
    {

        yield return new WaitForSeconds(0.2f);
        TankMerge[] fortArray = FindObjectsOfType<TankMerge>();
        foreach (TankMerge fortGO in fortArray)
        {
            fortGO.ResetFort();
        }
    }

    /// <summary>
    /// 随机造塔
    /// </summary>
    /// <param name="index"></param>
    /// <param name="fortGO"></param>
    /// <returns></returns>
    public GameObject GenerateFort(int index, GameObject fortGO)
    {

        // targetPlantform is a shared field overwritten on each call; index must lie within
        // plantforms, and the slot is claimed before any animation, so a Plantform.SaveFort call
        // right afterwards already sees the new fort.
        targetPlantform = plantform.plantforms[index];
        GameObject tempFort = Instantiate(fortGO);

        TankMerge tankMerge = tempFort.GetComponent<TankMerge>();

        plantform.plantforms_go[index] = tempFort.transform;
        // State 2 marks the slot as being generated; the last tween callback sets it back to 0.
        plantform.goState[index] = 2;


        // 不同位置的车位的大小不同
        float size = 0;

        tempFort.transform.SetParent(targetPlantform);
        // The collider stays disabled until the final tween callback re-enables it.
        tempFort.GetComponent<CircleCollider2D>().enabled = false;
        if (index <= 9)
        {
            tempFort.transform.localPosition = new Vector3(0, -15, -1);
            size = spaceSize;
        }
        else
        {
            // TransformPoint of the slot's localPosition through its parent gives the slot's world
            // position, and the name-based offset is added in world units, e.g. plantform13 shifts
            // by (0.1, 0.21, 0).
            tempFort.transform.position = targetPlantform.parent.TransformPoint(targetPlantform.localPosition) + PlantformPos(targetPlantform.gameObject);
            size = plantformSize;
        }
        // Applied after either branch, this moves the fort 100 local units further along negative
        // z.
        tempFort.transform.localPosition += new Vector3(0, 0, -100);

        tempFort.transform.localScale = Vector3.zero;

        // Two chained tweens overshoot, then settle: with spaceSize 130 the fort grows to 169 over
        // 0.25 s, then shrinks to 130 over 0.1 s.
        tempFort.transform.DOScale(new Vector3(size * 1.3f, size * 1.3f, 1), 0.25f).OnComplete(() =>
        {

            tempFort.transform.DOScale(new Vector3(size, size, 1), 0.1f).OnComplete(() =>
            {

                // Read only after both tweens finish, so initPos holds the settled world position.
                tankMerge.initPos = tempFort.transform.position;
                tankMerge.plantformIndex = index;
                plantform.goState[index] = 0;

                tempFort.GetComponent<CircleCollider2D>().enabled = true;
                if (index > 9)//基地的炮塔才有机枪功能
                {

                    // Finds the child named RealTank and turns on its ShootBall's shootSwitch.
                    tankMerge.transform.Find("RealTank").GetComponent<ShootBall>().shootSwitch = true;
                }
                else
                {
                    // Slots 0 to 9 have their local rotation cleared once the fort is placed.
                    tempFort.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
            });
        });

        return tempFort;
    }

    /// <summary>
    /// 点合成产生炮台
    /// </summary>
    /// <param name="fortGO"></param>
    public void GenerateFort(GameObject fortGO)
    {

        // Scans only slots 0 to 9 for the first empty one; when all ten are occupied, nothing is
        // created.
        Transform[] plantforms = plantform.plantforms_go;

        for (int i = 0; i <= 9; i++)
        {
            if (plantforms[i] == null)
            {
                targetPlantform = plantform.plantforms[i];
                GameObject tempFort = Instantiate(fortGO);

                TankMerge tankMerge = tempFort.GetComponent<TankMerge>();

                plantform.plantforms_go[i] = tempFort.transform;
                plantform.goState[i] = 2;

                tempFort.transform.SetParent(targetPlantform);
                tempFort.GetComponent<CircleCollider2D>().enabled = false;
                tempFort.transform.localPosition = new Vector3(0, -15, -1);
                tempFort.transform.localPosition += new Vector3(0, 0, -100);

                tempFort.transform.localScale = Vector3.zero;

                // A single OutCubic tween to spaceSize, without the overshoot used by the indexed
                // overload.
                tempFort.transform.DOScale(new Vector3(spaceSize, spaceSize, 1), 0.25f).SetEase(Ease.OutCubic).OnComplete(() =>
                {

                    tankMerge.initPos = tempFort.transform.position;
                    // The closure captures the loop variable i, but break ends the loop before i
                    // changes, so i still names the chosen slot.
                    tankMerge.plantformIndex = i;
                    plantform.goState[i] = 0;

                    tempFort.GetComponent<CircleCollider2D>().enabled = true;

                });

                break;
            }
        }

    }

    /// <summary>
    /// 拖拽的塔都重置
    /// </summary>
    public void ResetDragFort()
    {
        // Plantform.Awake sizes goState from plantforms, so both arrays share this length.
        int forSize = plantform.plantforms.Length;
        for(int i = 0; i < forSize; i++)
        {
            // State 1 marks a fort being dragged; only those are sent back.
            if(plantform.goState[i] == 1)
            {
                plantform.plantforms_go[i].GetComponent<TankMerge>().ResetFort();
            }
        }
    }

    //根据名字返回偏移值
    private Vector3 PlantformPos(GameObject go)
    {
        // The offset is chosen by the slot GameObject's name, not its index; any other name gets
        // no offset.
        if(go.name == "plantform10" || go.name == "plantform11" || go.name == "plantform12")
        {
            return new Vector3(0f, 0.21f, 0f);
        }
        else if (go.name == "plantform13")
        {
            return new Vector3(0.1f, 0.21f, 0f);
        }
        else if (go.name == "plantform14")
        {
            return new Vector3(-0.1f, 0.21f, 0f);
        }
        else
        {
            return Vector3.zero;
        }
    }
}
