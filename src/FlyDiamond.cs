/*
 * Spawns flying coin and star sprites that tween toward UI targets and credit currency when their
 * scale tween finishes. Gold coins credit Gold, multiplied by `addtion` when asked, and can also
 * feed Progress with a value scaled by league. Stars from DestroyBoss credit one Diamond each. IAP
 * stars are only visual, and piggy coins credit PiggyGold. The public methods choose how many
 * sprites to spawn and where, and the private Generate methods build each sprite's tweens.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;

public class FlyDiamond : MonoBehaviour
{
    public Transform flyGold;
    public Transform generatePos;
    public Transform targetPos;
    public Transform piggyPos;

    /// <summary>
    /// Holds 1 normally and 5 while the buff runs. Gold spawned with useAddation is multiplied by
    /// it, and DestroyBoss uses it as the number of stars per reward unit.
    /// </summary>
    [HideInInspector]
    public int addtion = 1;

    public Transform flyStar;
    public Transform StarPos;

    private static FlyDiamond instance;
    public static FlyDiamond Instance => instance;

    private void Awake()
    {
        instance = this;
    }
    public void StartAddtionBuff()
    {
        StartCoroutine(AddtionBuff());
    }
    /// <summary>
    /// Sets the multiplier to 5 for 60 seconds of scaled time, then puts it back to 1 and closes
    /// the 5X bricks.
    /// </summary>
    IEnumerator AddtionBuff()
    {
        addtion = 5;
        yield return new WaitForSeconds(60);
        addtion = 1;
        BrickGenerate.Instance.CloseBrick5X();
    }

    /// <summary>
    /// Two blendable moves add together on each coin: a short drift by offsetV3 (0.1–1 s) and the
    /// remainder moveTar - offsetV3 (1.5–2.5 s). Their sum is exactly moveTar, so the coin ends at
    /// tarPos as it was at spawn time.
    /// </summary>
    private void GenerateFlyGoldWithPos(Vector3 goldPo, float offsetV3X, Transform tarPos, float reward, bool updateProgress,bool useAddation)
    {
        Vector3 worldPoint = goldPo;
        float offsetV3Y = UnityEngine.Random.Range(-0.35f, -0.25f);
        float randomDuration = UnityEngine.Random.Range(0.1f, 1.0f);
        Vector3 eulerAngles = flyGold.rotation.eulerAngles + new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        Transform flygold = Instantiate(flyGold, worldPoint, Quaternion.Euler(eulerAngles), transform);
        Vector3 moveTar = tarPos.position - worldPoint;
        Vector3 offsetV3 = new Vector3(offsetV3X, offsetV3Y, 0f);
        flygold.DOBlendableMoveBy(moveTar - offsetV3, UnityEngine.Random.Range(1.5f, 2.5f)).SetEase(Ease.InOutQuart);
        // Child 0 finishes fading after 2.5 seconds, and that completion destroys the whole coin.
        // These tweens run on scaled time.
        flygold.GetChild(0).GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.5f).SetDelay(1).OnComplete(delegate
        {
            Destroy(flygold.gameObject);
        });
        flygold.GetChild(1).GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.5f).SetDelay(1);
        // The reward is credited when the 1–1.5 s scale tween ends, not when the coin arrives.
        // Values below 1 are raised to 1 first.
        flygold.DOScale(1, UnityEngine.Random.Range(1.0f, 1.5f)).OnComplete(delegate
        {
            if (reward < 1)
            {
                reward = 1;
            }
            float rewardAdd = 0;
            if (!useAddation)
            {
                rewardAdd = reward;
            }
            else
            {
                // For example, a reward of 2 with the buff active credits 2 × 5 = 10 gold.
                rewardAdd = reward * addtion;
            }
            Gold.Instance.GetGold(rewardAdd);
            if (updateProgress)
            {
                // Progress uses the clamped reward without the multiplier, reduced by league tier.
                // League 10 with a reward of 4 gives 2, while any league below 8 passes the full
                // value.
                int index = PlayerPrefs.GetInt("league", 0);
                if (index >= 8)
                {
                    if (index < 12)
                    {
                        reward *= 0.5f;
                    }
                    else if (index < 16)
                    {
                        reward *= 0.2f;
                    }
                    else if (index < 20)
                    {
                        reward *= 0.1f;
                    }
                    else if (index < 25)
                    {
                        reward *= 0.03f;
                    }
                    else
                    {
                        reward *= 0.01f;
                    }
                }

                Progress.Instance.UpdateValue(reward);
            }
            ShootShop.Instance.UpdateBuyBtn();
        });
        flygold.DOBlendableMoveBy(offsetV3, randomDuration);
    }

    /// <summary>
    /// In divide mode this spawns ten coins: five to the right of the point that drift left first
    /// and five to the left that drift right. Each coin credits the full reward, so the total is
    /// ten times reward; otherwise one coin is spawned.
    /// </summary>
    public void DestroyBrick(Transform GeneratePos, float reward, bool updateProgress,bool divide = true, bool useAddation = false)
    {
        if (divide)
        {
            for (int j = 0; j < 5; j++)
            {
                Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(-0.4f, 0.4f));
                GenerateFlyGoldWithPos(generatePoint, UnityEngine.Random.Range(-1.2f, -0.8f), targetPos, reward, updateProgress, useAddation);
            }
            for (int j = 0; j < 5; j++)
            {
                Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(-0.4f, -0.2f), UnityEngine.Random.Range(-0.4f, 0.4f));
                GenerateFlyGoldWithPos(generatePoint, UnityEngine.Random.Range(0.8f, 1.2f), targetPos, reward, updateProgress, useAddation);
            }
        }
        else
        {
            Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(-0.4f, 0.4f));
            GenerateFlyGoldWithPos(generatePoint, UnityEngine.Random.Range(-1.2f, -0.8f), targetPos, reward, updateProgress, useAddation);
        }
    }

    private void GenerateFlyStarWithPos(Vector3 goldPo, float offsetV3X, Transform tarPos)
    {
        Vector3 worldPoint = goldPo;
        float offsetV3Y = UnityEngine.Random.Range(-0.35f, -0.25f);
        float randomDuration = UnityEngine.Random.Range(0.1f, 1.0f);
        Vector3 eulerAngles = flyGold.rotation.eulerAngles + new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        // The base rotation comes from flyGold even though the instance is made from flyStar.
        Transform flygold = Instantiate(flyStar, worldPoint, Quaternion.Euler(eulerAngles), transform);
        Vector3 moveTar = tarPos.position - worldPoint;
        Vector3 offsetV3 = new Vector3(offsetV3X, offsetV3Y, 0f);
        // Star tweens run on unscaled time, so they play while the game is paused, and each star
        // is destroyed when it arrives.
        flygold.DOBlendableMoveBy(moveTar - offsetV3, UnityEngine.Random.Range(1.5f, 2.5f)).SetUpdate(true).SetEase(Ease.InOutQuart).OnComplete(delegate
        {
            Destroy(flygold.gameObject);
        });
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        flygold.DOScale(1, UnityEngine.Random.Range(1.0f, 1.5f)).SetUpdate(true).OnComplete(delegate
        {
            // Each star credits 1 diamond and reports one coin event.
            Diamond.Instance.GetDiamond(1);
            TTADManager.Instance.Get_Coins(1, "Destroy_Starbricks");
        });
        flygold.DOBlendableMoveBy(offsetV3, randomDuration).SetUpdate(true);

    }

    /// <summary>
    /// Spawns reward × addtion stars, with each group sharing one random point. With a reward of 3
    /// during the buff, that is 15 stars and 15 diamonds.
    /// </summary>
    public void DestroyBoss(Transform GeneratePos, int reward)
    {
        for (int j = 0; j < reward; j++)
        {
            Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(-0.4f, 0.4f));
            for (int i = 0; i < addtion; i++)
            {
                GenerateFlyStarWithPos(generatePoint, UnityEngine.Random.Range(-1.2f, -0.8f), StarPos);
            }
        }
    }

    /// <summary>
    /// A copy of the star flight that credits nothing and is parented to a top-level canvas instead
    /// of this object.
    /// </summary>
    private void GenerateFlyStarWithPos_IAP(Vector3 goldPo, float offsetV3X, Transform tarPos)
    {
        Vector3 worldPoint = goldPo;
        float offsetV3Y = UnityEngine.Random.Range(-0.35f, -0.25f);
        float randomDuration = UnityEngine.Random.Range(0.1f, 1.0f);
        Vector3 eulerAngles = flyGold.rotation.eulerAngles + new Vector3(0, 0, UnityEngine.Random.Range(0, 360));

        // The object named "CanvasTop" is used first, and "Canvas" is the fallback.
        GameObject canvas = GameObject.Find("CanvasTop");
        if (canvas == null)
        {
            canvas = GameObject.Find("Canvas");
        }
        Transform flygold = Instantiate(flyStar, worldPoint, Quaternion.Euler(eulerAngles), canvas.transform);
        Vector3 moveTar = tarPos.position - worldPoint;
        Vector3 offsetV3 = new Vector3(offsetV3X, offsetV3Y, 0f);
        flygold.DOBlendableMoveBy(moveTar - offsetV3, UnityEngine.Random.Range(1.5f, 2.5f)).SetUpdate(true).SetEase(Ease.InOutQuart).OnComplete(delegate
        {
            Destroy(flygold.gameObject);
        });
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        flygold.DOScale(1, UnityEngine.Random.Range(1.0f, 1.5f)).SetUpdate(true).OnComplete(delegate
        {
        });
        flygold.DOBlendableMoveBy(offsetV3, randomDuration).SetUpdate(true);
    }


    /// <summary>
    /// Spawns ten visual-only stars that fly to StarPos.
    /// </summary>
    public void IAP_Star(Transform GeneratePos)
    {
        for (int j = 0; j < 10; j++)
        {
            Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(-0.4f, 0.4f));
            GenerateFlyStarWithPos_IAP(generatePoint, UnityEngine.Random.Range(-1.2f, -0.8f), StarPos);
        }
    }

    /// <summary>
    /// Sends a single coin to piggyPos, which carries the full reward.
    /// </summary>
    public void AllScreenDestroy(Transform GeneratePos, float reward)
    {
        Vector3 generatePoint = GeneratePos.position + new Vector3(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(-0.4f, 0.4f));
        GeneratePiggyGoldWithPos(generatePoint, UnityEngine.Random.Range(-1.2f, -0.8f), piggyPos, reward);
    }


    private void GeneratePiggyGoldWithPos(Vector3 goldPo, float offsetV3X, Transform tarPos, float reward)
    {
        Vector3 worldPoint = goldPo;
        float offsetV3Y = UnityEngine.Random.Range(-0.35f, -0.25f);
        float randomDuration = UnityEngine.Random.Range(0.1f, 1.0f);
        Vector3 eulerAngles = flyGold.rotation.eulerAngles + new Vector3(0, 0, UnityEngine.Random.Range(0, 360));
        Transform flygold = Instantiate(flyGold, worldPoint, Quaternion.Euler(eulerAngles), transform);
        Vector3 moveTar = tarPos.position - worldPoint;
        Vector3 offsetV3 = new Vector3(offsetV3X, offsetV3Y, 0f);
        flygold.DOBlendableMoveBy(moveTar - offsetV3, UnityEngine.Random.Range(1.5f, 2.5f)).SetUpdate(true).SetEase(Ease.InOutQuart).OnComplete(delegate
        {
            Destroy(flygold.gameObject);
        });
        flygold.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1.4f).SetDelay(1).SetUpdate(true);
        flygold.DOScale(1, UnityEngine.Random.Range(1.0f, 1.5f)).SetUpdate(true).OnComplete(delegate
        {
            PiggyGold.Instance.GetGold(reward);
        });
        flygold.DOBlendableMoveBy(offsetV3, randomDuration).SetUpdate(true);
    }
}
