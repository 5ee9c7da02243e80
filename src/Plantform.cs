/*
 * Holds the fort slots and three parallel arrays indexed by slot: the slot transforms, the fort in
 * each slot and that fort's state. Forts are saved as their fortLv under "plantform" plus the slot
 * index, with 0 meaning empty, and are restored through FortGenerate, which fills the occupant
 * array at once. The firepower helpers compute shootAtack divided by shootRate, skip occupants
 * whose name contains "Package", and return 5 when the result is zero. CheckFullFort and
 * GetEmptySpace consider only slots 0 to 9.
 */
using System.Collections.Generic;
using UnityEngine;

public class Plantform : MonoBehaviour
{
    public Transform[] plantforms;
    [HideInInspector]
    public Transform[] plantforms_go;
    [HideInInspector]
    public int[] goState; // 0可被操作   1被拖动中  2被产生中

    public Transform[] forts; // 平台要增加炮塔数都在这里

    [HideInInspector]
    public bool targeting_self; // 用于判断子弹打中的是否是自己  每次发射以后重置为false

    private static Plantform instance;
    public static Plantform Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Both arrays are sized from the inspector-assigned plantforms, so all three share one
        // length.
        int size = plantforms.Length;
        plantforms_go = new Transform[size];
        goState = new int[size];
        instance = this;
    }

    /// <summary>
    /// 获取当前战斗火力值(最高级炮台的火力)
    /// </summary>
    /// <returns></returns>
    public float GetHighLevel()
    {
        float value = 0;
        ShootBall shootBall;
        ShootBall curBall = null;

        for (int i = 0; i < plantforms.Length; i++)
        {
            if (plantforms_go[i] != null && !plantforms_go[i].name.Contains("Package"))
            {
                shootBall = plantforms_go[i].Find("RealTank").GetComponent<ShootBall>();

                if (curBall == null)
                {
                    curBall = shootBall;
                }
                else
                {
                    // The comparison is strictly greater, so on a tie the first fort found is
                    // kept.
                    if (shootBall.fortLv > curBall.fortLv)
                    {
                        curBall = shootBall;
                    }
                }
            }
        }

        if(curBall != null)
        {
            // Divides attack by shootRate: a shootRate of 0.5 with shootAtack 10 gives 20.
            value = (1 / curBall.shootRate) * curBall.shootAtack;
        }
     

        if (value == 0)
        {
            return 5;
        }
        return value;
    }


    //用于测试 获取总火力
    public float GetTotalLevel()
    {
        float value = 0;
        ShootBall shootBall;
        for (int i = 0; i < plantforms.Length; i++)
        {
            if (plantforms_go[i] != null && !plantforms_go[i].name.Contains("Package"))
            {
                shootBall = plantforms_go[i].Find("RealTank").GetComponent<ShootBall>();
                // Sums the same per-fort value over every counted occupant.
                value += (1 / shootBall.shootRate) * shootBall.shootAtack;
            }
        }

        if (value == 0)
        {
            return 5;
        }
        return value;
    }

    /// <summary>
    /// 炮台恢复(启动游戏时的炮台恢复)
    /// </summary>
    public void RestoreFort()
    {
        int index = 0;

        for (int i = 0; i < plantforms.Length; i++)
        {
            // The saved value is a fort level; level n uses forts[n - 1], so level 1 builds
            // forts[0].
            index = PlayerPrefs.GetInt("plantform" + i.ToString(), 0);
            if (index != 0)
            {
                FortGenerate.Instance.GenerateFort(i, forts[index - 1].gameObject);
            }
        }

        //处理防空机枪的初始化
        for(int i = 0; i < 5; i++)
        {
            // Keys plantform_shoot0 to plantform_shoot4 fill slots 10 to 14. Each key is cleared
            // once used, and SaveFort then records the new fort under the regular plantform key,
            // because GenerateFort has already registered it.
            index = PlayerPrefs.GetInt("plantform_shoot" + i.ToString(), 0);
            if (index != 0)
            {
                FortGenerate.Instance.GenerateFort(i + 10, forts[index - 1].gameObject);
                PlayerPrefs.SetInt("plantform_shoot" + i.ToString(), 0);
                SaveFort();
            }
        }
    }

    /// <summary>
    /// 炮台保存
    /// </summary>
    public void SaveFort()
    {
        for (int i = 0; i < plantforms.Length; i++)
        {
            if (plantforms_go[i] != null  && !plantforms_go[i].name.Contains("Package"))
            {
                ShootBall shootBall = plantforms_go[i].Find("RealTank").GetComponent<ShootBall>();
                PlayerPrefs.SetInt("plantform" + i.ToString(), shootBall.fortLv);
            }
            else
            {
                // Empty slots and Package occupants are both saved as 0, so neither is restored.
                PlayerPrefs.SetInt("plantform" + i.ToString(), 0);
            }
        }
    }


    /// <summary>
    /// Only slots 0 to 9 are counted by the checks below.
    /// </summary>
    private int maxSpaceNumber = 10; //最大回收塔 不包括通天塔
    /// <summary>
    /// 炮台是否放满
    /// </summary>
    /// <returns></returns>
    public bool CheckFullFort()
    {
        int tempMaxPlantIndex = 0;
        for (int i = 0; i <= maxSpaceNumber - 1; i++)
        {
            if (plantforms_go[i] != null)
            {
                tempMaxPlantIndex++;
            }
        }
        // Every occupant counts, Package ones included, so the result is true only when all ten
        // slots are filled.
        return tempMaxPlantIndex >= maxSpaceNumber;
    }

    /// <summary>
    /// 获取平台所有的空位 
    /// </summary>
    /// <returns></returns>
    public List<Transform> GetEmptySpace()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i <= maxSpaceNumber - 1; i++)
        {
            if (plantforms_go[i] == null)
            {
                // Returns the slot transforms, not occupants, in index order; the list is empty
                // when all ten slots are filled.
                list.Add(plantforms[i]);
            }
        }
        return list;
    }
}
