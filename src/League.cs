/*
 * Shows the player's league badge and name, and animates changes to them, with the current league
 * index kept in PlayerPrefs under "league". Awake builds the leagueTarget and mergeExp tables, and
 * Start fills the Chinese name dictionary before UpdateUI reads it. LeagueUp, LeagueDown and
 * SetLeague each save the new index, spawn the new badge under newLeague with a particle effect
 * and scale it in. They then move the badge into leagueParent, destroy the previous badge, update
 * the name text and raise AnimaFinish. LeagueUp also records the highest league reached and, on
 * first arrival at certain leagues, shows a popup and sends an achievement call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class League : MonoBehaviour
{
    private static League instance;
    public static League Instance { get { return instance; } }

    /// <summary>
    /// Badge prefabs indexed by league number; each prefab's name is both the shown name and the
    /// key for the Chinese lookup.
    /// </summary>
    public GameObject[] leagues;
    public Text leagueName;
    public Transform leagueParent;
    public Transform newLeague;
    public delegate void AnimaFinishDe();
    /// <summary>
    /// Raised once per LeagueUp, LeagueDown or SetLeague, after the old badge is destroyed and the
    /// name text updated.
    /// </summary>
    public event AnimaFinishDe AnimaFinish;// 动画结束后 执行的事件
    /// <summary>
    /// Filled in Awake by InitLeagueTarget, with one entry per league index.
    /// </summary>
    public float[] leagueTarget;

    [HideInInspector]
    public float[] mergeExp;
    public GameObject rankPop;


    /// <summary>
    /// Maps league prefab names to Chinese display names; it is built in Start, so it is null
    /// before then.
    /// </summary>
    public Dictionary<string, string> fortChineseName;
    private void Awake()
    {
        instance = this;
        // Reads ShopManager.Instance during Awake, so that instance must already be set; 45 gives
        // leagueTarget 46 entries, for indexes 0 to 45.
        InitLeagueTarget(45);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Must run before UpdateUI, which reads this dictionary on Chinese systems.
        InitfortChineseName();
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Defaults to league 0 when nothing is saved; the saved index must lie within leagues.
        int curLeague = PlayerPrefs.GetInt("league", 0);
        // The badge becomes a child of leagueParent, and the change animations later treat child 0
        // of leagueParent as the current badge.
        GameObject image = Instantiate(leagues[curLeague], leagueParent);
        image.transform.localPosition = new Vector3(0, 0, 0);
        Debug.Log("systemLanguage:"+Application.systemLanguage);
        // Chinese and ChineseSimplified systems show the mapped name, so every league prefab name
        // needs a key in fortChineseName; other languages show the prefab name itself.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
        {
            leagueName.text = fortChineseName[leagues[curLeague].name];
        }
        else
        {
            leagueName.text = leagues[curLeague].name;
        }
    }

    /// <summary>
    /// 积分升级
    /// </summary>
    public void LeagueUp()
    {
        // The index is read, incremented and saved before any animation starts, so the stored
        // league changes even if the tween never completes.
        int curLeague = PlayerPrefs.GetInt("league", 0);
        curLeague++;
        PlayerPrefs.SetInt("league", curLeague);

        // Reports the new league index through TTADManager.
        TTADManager.Instance.Update_Level_Rank(curLeague);

        // The new badge starts at zero scale under newLeague, placed at -25 on local z.
        GameObject image = Instantiate(leagues[curLeague], newLeague);
        image.transform.localScale = Vector3.zero;
        image.transform.localPosition = new Vector3(0, 0, -25);

        // The PSManager LevelUp effect is parented to the badge, scaled by 100 and set at 60 on
        // local z, so it follows the badge as it moves and scales.
        GameObject go = Instantiate(PSManager.Instance.LevelUp, image.transform.position, Quaternion.identity, image.transform);
        go.transform.localScale = Vector3.one * 100;
        go.transform.localPosition = new Vector3(0, 0, 60);

        // After a 0.2 s delay, the badge scales to full size over 0.5 s with InBack; the SetEase
        // and SetDelay chained after OnComplete still configure this same tween.
        image.transform.DOScale(Vector3.one, 0.5f)
            .OnComplete(() =>
            {
                // 移除旧的进度条
                GameObject curimage = leagueParent.GetChild(0).gameObject;
                // The old badge is read as child 0 before reparenting; SetParent appends the new
                // badge as the last child, so child 0 still names the old one.
                image.transform.SetParent(leagueParent);
                // Slides the badge to leagueParent's origin over 1 s after a 0.5 s delay. The
                // scale tween below runs alongside it with the same timing and carries the
                // callback.
                image.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f);

                // 新的进度条放大
                image.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f).OnComplete(()=> {
                    //旧的进度条结束 
                    Destroy(curimage);
                    // 改名字
                    if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        leagueName.text = fortChineseName[leagues[curLeague].name];
                    }
                    else
                    {
                        leagueName.text = leagues[curLeague].name;
                    }

                    // 动画结束后刷新炮塔面板的可造塔数目
                    if (AnimaFinish != null)
                    {
                        AnimaFinish();
                    }

                });
            }).SetEase(Ease.InBack).SetDelay(0.2f);

        // 播放升级弹窗
        int maxLeague = PlayerPrefs.GetInt("maxLeague", 0);
        // maxLeague is a high-water mark, so dropping and then regaining a league does not repeat
        // the popup or the achievement call.
        if (curLeague > maxLeague)//玩家第一次解锁新的段位  弹窗提示
        {
            PlayerPrefs.SetInt("maxLeague", curLeague);
            // The popup is parented to the GameObject named CanvasTop, which must exist in the
            // scene.
            Instantiate(rankPop, GameObject.Find("CanvasTop").transform);
            // 段位  0 铜1  4白银4 8黄金4  12铂金4  16超凡大师1  20大师1  25永恒至尊1  30注意 31 不朽传说1  36不朽传说6  41 无限轮回1 45传说
            int win = -1;
            // Only the listed league indexes map to an achievement step; any other index leaves
            // win at -1, and nothing is sent.
            if (curLeague == 4) win = 0;
            else if (curLeague == 8) win = 1;
            else if (curLeague == 12) win = 2;
            else if (curLeague == 16) win = 3;
            else if (curLeague == 20) win = 4;
            else if (curLeague == 25) win = 5;
            else if (curLeague == 30) win = 6;
            else if (curLeague == 31) win = 7;
            else if (curLeague == 36) win = 8;
            else if (curLeague == 41) win = 9;

            if (win != -1)
            {
                // The step is sent one-based: reaching league 4 sends "1", and reaching league 41
                // sends "10".
                win++;
                print("League    sendAchievementTaskAction" + win);
                // Calls sendAchievementTaskAction on the object returned by
                // TTADManager.GetActivity, passing "5" and the step, both as strings.
                TTADManager.GetActivity().Call("sendAchievementTaskAction", "5", win + "");//成就化任务
            }
        }
    }

    /// <summary>
    /// 积分降级
    /// </summary>
    public void LeagueDown()
    {
        // Mirrors LeagueUp without the popup and achievement branch; the decremented index is
        // saved before the animation and must still lie within leagues.
        int curLeague = PlayerPrefs.GetInt("league", 0);
        curLeague--;
        PlayerPrefs.SetInt("league", curLeague);
        TTADManager.Instance.Downgrade_Level_Rank(curLeague);

        GameObject image = Instantiate(leagues[curLeague], newLeague);
        image.transform.localScale = Vector3.zero;
        image.transform.localPosition = new Vector3(0, 0, -25);

        GameObject go = Instantiate(PSManager.Instance.LevelUp, image.transform.position, Quaternion.identity, image.transform);
        go.transform.localScale = Vector3.one * 100;
        go.transform.localPosition = new Vector3(0, 0, 60);

        image.transform.DOScale(Vector3.one, 0.5f)
            .OnComplete(() =>
            {
                // 移除旧的进度条
                GameObject curimage = leagueParent.GetChild(0).gameObject;
                image.transform.SetParent(leagueParent);
                image.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f);

                // 新的进度条放大
                image.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f).OnComplete(()=> {
                    //旧的进度条结束 
                    Destroy(curimage);
                    // 改名字
                    if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        leagueName.text = fortChineseName[leagues[curLeague].name];
                    }
                    else
                    {
                        leagueName.text = leagues[curLeague].name;
                    }

                    // 动画结束后刷新炮塔面板的可造塔数目
                    if (AnimaFinish != null)
                    {
                        AnimaFinish();
                    }
                });
            }).SetEase(Ease.InBack).SetDelay(0.2f);
    }


    /// <summary>
    /// 需要多少积分合成下一级炮台
    /// </summary>
    /// <param name="leagueNumber"></param>
    public void InitLeagueTarget(int leagueNumber)
    {
        // One entry per league from 0 up to leagueNumber inclusive, so fortInitPrice needs at
        // least leagueNumber + 1 entries.
        leagueTarget = new float[leagueNumber + 1];
        float[] fortPrice = ShopManager.Instance.fortInitPrice;
        for (int i = 0; i <= leagueNumber; i++)
        {
            // Each target is three times the fort price at that index, e.g. a price of 100 gives
            // 300.
            leagueTarget[i] = fortPrice[i];
            leagueTarget[i] *= 3;
        }

        // Reassigned on every call, regardless of leagueNumber.
        mergeExp = new float[]{0, 100, 133, 200, 320, 533, 914, 1600, 2844, 5120,
                        9309, 17067, 31508, 58514, 109227, 204800, 385506,
                        728178, 1379705, 2621440, 4993219, 9532509, 1.8236104e7f,
                        3.4952532e7f, 6.7108864e7f, 1.290555e8f, 2.4855134e8f, 4.7934902e8f, 9.256395e8f,
                        1.7895697e9f, 3.4636833e9f, 6.7108864e9f, 1.3015052e10f, 2.5264513e10f,
                        4.908534e10f, 9.544371e10f, 1.8572832e11f, 3.6168145e11f,
                        7.048152e11f, 1.3743895e12f, 2.6817357e12f, 5.2357696e12f,
                        1.0228015e13f, 1.999112e13f, 3.909375e13f, 7.648776e13f,
                        1.4972073e14f, 2.932031e14f, 5.744387e14f, 2.2517998e15f};
    }

    /// <summary>
    /// 进入游戏时直接设置段位
    /// </summary>
    /// <param name="curLeague"></param>
    public void SetLeague(int curLeague)
    {
        // Saves the given index directly, without reporting it or touching maxLeague, then runs
        // the same badge animation as LeagueUp.
        PlayerPrefs.SetInt("league", curLeague);

        GameObject image = Instantiate(leagues[curLeague], newLeague);
        image.transform.localScale = Vector3.zero;
        image.transform.localPosition = new Vector3(0, 0, -25);

        GameObject go = Instantiate(PSManager.Instance.LevelUp, image.transform.position, Quaternion.identity, image.transform);
        go.transform.localScale = Vector3.one * 100;
        go.transform.localPosition = new Vector3(0, 0, 60);

        image.transform.DOScale(Vector3.one, 0.5f)
            .OnComplete(() =>
            {
                // 移除旧的进度条
                GameObject curimage = leagueParent.GetChild(0).gameObject;
                image.transform.SetParent(leagueParent);
                image.transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f);

                // 新的进度条放大
                image.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutCirc).SetDelay(0.5f).OnComplete(()=> {
                    //旧的进度条结束 
                    Destroy(curimage);
                    // 改名字
                    if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
                    {
                        leagueName.text = fortChineseName[leagues[curLeague].name];
                    }
                    else
                    {
                        leagueName.text = leagues[curLeague].name;
                    }

                    // 动画结束后刷新炮塔面板的可造塔数目
                    if (AnimaFinish != null)
                    {
                        AnimaFinish();
                    }
                });
            }).SetEase(Ease.InBack).SetDelay(0.2f);
    }

    private void InitfortChineseName()
    {
        // A fresh dictionary is created on each call, so the Add calls below never meet an
        // existing key; the keys must match the league prefab names exactly.
        fortChineseName = new Dictionary<string, string>();
        fortChineseName.Add("bronze4", "青铜4");
        fortChineseName.Add("bronze3", "青铜3");
        fortChineseName.Add("bronze2", "青铜2");
        fortChineseName.Add("bronze1", "青铜1");
        fortChineseName.Add("challenger", "最强王者");
        fortChineseName.Add("diamond1", "钻石1");
        fortChineseName.Add("diamond2", "钻石2");
        fortChineseName.Add("diamond3", "钻石3");
        fortChineseName.Add("diamond4", "钻石4");
        fortChineseName.Add("gold1", "黄金1");
        fortChineseName.Add("gold2", "黄金2");
        fortChineseName.Add("gold3", "黄金3");
        fortChineseName.Add("gold4", "黄金4");
        fortChineseName.Add("grandmaster1", "超凡大师1");
        fortChineseName.Add("grandmaster2", "超凡大师2");
        fortChineseName.Add("grandmaster3", "超凡大师3");
        fortChineseName.Add("grandmaster4", "超凡大师4");
        fortChineseName.Add("grandmaster5", "超凡大师5");
        fortChineseName.Add("master1", "大师1");
        fortChineseName.Add("master2", "大师2");
        fortChineseName.Add("master3", "大师3");
        fortChineseName.Add("master4", "大师4");
        fortChineseName.Add("master5", "大师5");
        fortChineseName.Add("platinum1", "铂金1");
        fortChineseName.Add("platinum2", "铂金2");
        fortChineseName.Add("platinum3", "铂金3");
        fortChineseName.Add("platinum4", "铂金4");
        fortChineseName.Add("silver1", "白银1");
        fortChineseName.Add("silver2", "白银2");
        fortChineseName.Add("silver3", "白银3");
        fortChineseName.Add("silver4", "白银4");
        fortChineseName.Add("infinite5", "无限轮回5");
        fortChineseName.Add("infinite4", "无限轮回4");
        fortChineseName.Add("infinite3", "无限轮回3");
        fortChineseName.Add("infinite2", "无限轮回2");
        fortChineseName.Add("infinite1", "无限轮回1");
        fortChineseName.Add("eternal5", "永恒至尊5");
        fortChineseName.Add("eternal4", "永恒至尊4");
        fortChineseName.Add("eternal3", "永恒至尊3");
        fortChineseName.Add("eternal2", "永恒至尊2");
        fortChineseName.Add("eternal1", "永恒至尊1");
        fortChineseName.Add("immortal1", "不朽传说1");
        fortChineseName.Add("immortal2", "不朽传说2");
        fortChineseName.Add("immortal3", "不朽传说3");
        fortChineseName.Add("immortal4", "不朽传说4");
        fortChineseName.Add("immortal5", "不朽传说5");
    }
}
