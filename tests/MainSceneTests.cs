/*
 * Plays the main scene through Play and checks what the player sees and what ends up in
 * PlayerPrefs: starting gold, league and bricks, buying and pricing forts, merging and dragging
 * them between slots, selling in the trashcan, platform forts shooting bricks, aiming, and moving
 * up or down a league. Each test calls Play.Start for a fresh game with chosen prefs, drives it
 * with command strings and waits in game time. It then reads UI texts, slot names and stored ints.
 * Dispose runs after every test and fails it if the host logged a script exception.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1 to 8 of the main scene.
public class MainSceneTests : IDisposable
{
    public void Dispose() => Assert.Empty(Host.Errors);   // no script exceptions
    // Past the buy and merge tutorials.
    static (string, object)[] With(params (string, object)[] prefs) => prefs.Append(("BuyGuide", 2)).Append(("MergeGuide", 1)).ToArray();
    /// <summary>
    /// Slot i is the transform Plantform keeps for platform i. A test reads the fort's clone name
    /// from it, or gets null once the slot is emptied.
    /// </summary>
    static Transform Slot(int i) => Plantform.Instance.plantforms_go[i];
    static Slider Slider => Play.Find("progress/slider").GetComponent<Slider>();
    static int[] Ints(params string[] keys) => keys.Select(Play.Int).ToArray();
    static GameObject[] Bricks => GameObject.FindGameObjectsWithTag("Brick");

    /// <summary>
    /// Console.Out is swapped for a writer while the commands run, so the game's printed messages
    /// can be asserted. The finally block restores the old writer even when a command throws.
    /// </summary>
    static string Printed(params string[] commands)
    {
        var (was, sw) = (Console.Out, new StringWriter());
        Console.SetOut(sw);
        try { Play.Do(commands); } finally { Console.SetOut(was); }
        return sw.ToString();
    }

    [Fact]
    public void Job1_NewPlayerStartsWithGoldLeagueBricksAndBuyTutorial()
    {
        // Without With(...) the tutorial prefs are unset, so the buy tutorial finger must show.
        Play.Start();
        Play.Wait(2.5f);
        Assert.Equal(("$1,000", "0", "bronze4"), (Play.Text("gold/Text"), Play.Text("stars/Text"), Play.Text("leagueName")));
        Assert.NotNull(Play.Find("badge/bronze4(Clone)"));
        // Any brick count from 15 to 35 passes, but every brick must carry a non-empty health
        // label.
        Assert.InRange(Bricks.Length, 15, 35);
        Assert.All(Bricks, b => Assert.NotEqual("", b.transform.Find("health").GetComponent<TextMesh>().text));
        Assert.NotNull(Play.Find("guide/buyFinger"));
        Assert.True(TTADManager.Instance.couldShow);
    }

    [Fact]
    public void Job1_StoredFortsComeBackAndThePlatformOneFires()
    {
        // A stored value names the fort level in a slot: fort 3 in slot 0 and fort 2 in slot 10.
        // Only the platform fort makes BallParent gain balls.
        Play.Start(("plantform0", 3), ("plantform10", 2));
        Play.Wait(2f);
        Assert.Equal(("fort3(Clone)", "fort2(Clone)"), (Slot(0).name, Slot(10).name));
        Assert.True(GameObject.Find("BallParent").transform.childCount > 0);
    }

    [Fact]
    public void Job2_BuysFillSlotsRaisePriceAndMoveTutorialOn()
    {
        Play.Start();
        // The asserted numbers fit a first price of 100 then 107 (7 % more). That is 207 spent,
        // leaving 793, with the next price 107 x 1.07 = 114.49, shown as $114.
        Play.Do("click buy/button", "click buy/button");
        Play.Wait(0.5f);
        Assert.Equal(("$793", "$114"), (Play.Text("gold/Text"), Play.Text("buy/button/price")));
        // buyTimes0 counts the level-1 buys, and both forts went into the first two free slots.
        Assert.Equal(new[] { 2, 1, 1 }, Ints("buyTimes0", "plantform0", "plantform1"));
        Assert.True(Play.Find("guide/buyFinger") == null && Play.Find("guide/mergeFinger") != null);
    }

    // Levels above 1 rise 17.5 % a buy (level 1: 7 %, above); the discount level scales prices.
    [Theory]
    [InlineData(3, 2, 1, "$1,414", "$1,661", "98586")]
    [InlineData(2, 0, 2, "$304", "$357", "99696")]
    public void Job2_PriceGrowsPerBuyAndFollowsDiscount(int level, int bought, int down, string before, string after, string gold)
    {
        // buyTimes is indexed by level minus one, so presetting it sets how far the price has
        // grown. For level 3 after 2 buys, 1414 x 1.175 = 1661.45 shows as $1,661, and 100000 -
        // 1414 = 98586.
        Play.Start(With(("maxFortLv", 7), ("Gold", "100000"), ("buyTimes" + (level - 1), bought), ("downLevel", down)));
        Play.Do("click shopBtn");
        Assert.Equal(before, Play.Text($"row{level}/button/price"));
        Play.Do($"click row{level}/button");
        Assert.Equal(after, Play.Text($"row{level}/button/price"));
        Assert.Equal(gold, Play.Gold);
        Assert.Equal(new[] { bought + 1, level }, Ints("buyTimes" + (level - 1), "plantform0"));
    }

    [Fact]
    public void Job2_NoBuyWithoutGoldOrFreeSlot()
    {
        Play.Start(("Gold", "50"));
        // With 50 gold the buy is refused with a printed message, and nothing is spent or placed.
        Assert.Contains("Insufficient amount, purchase failed", Printed("click buy/button"));
        Assert.Equal(("50", 0), (Play.Gold, Play.Int("plantform0")));

        // All ten slots hold a fort 1, so the shop buy cannot place one. The shop closes, the full
        // tip and the auto-merge finger show, and gold and time scale stay unchanged.
        Play.Start(Enumerable.Range(0, 10).Select(i => ("plantform" + i, (object)1)).ToArray());
        Play.Do("click shopBtn", "click row1/button");
        Assert.True(Play.Find("fullTip") != null && Play.Find("shop") == null);
        Assert.NotNull(Play.Find("guide/autoMergeFinger"));
        Assert.Equal(("1000", 1f), (Play.Gold, Time.timeScale));
    }

    [Theory]
    [InlineData(true, "double", 9)]
    [InlineData(true, "no", 7)]
    [InlineData(false, "no", 7)]   // the main buy button offers fort 7 too
    public void Job2_FortLevelUpPopupGivesTwoLevelsForAnAd(bool fromShop, string button, int fort)
    {
        // FortLevelUp at 10 makes this buy open the level-up popup. "double" yields fort 9 instead
        // of fort 7. Both ways reset FortLevelUp to 0 and charge the same 200000 - 92626 = 107374.
        Play.Start(With(("maxFortLv", 15), ("FortLevelUp", 10), ("Gold", "200000")));
        Play.Wait(2.1f);
        if (fromShop) Play.Do("click shopBtn");
        Play.Do(fromShop ? "click row7/button" : "click buy/button", "click fortLevelUpPop/window/" + button);
        if (Play.Find("shop") != null)   // "no" leaves the shop open, paused
        {
            Assert.Equal(0f, Time.timeScale);
            Play.Do("click shop/back");
        }
        Play.Wait(0.5f);
        Assert.Equal(new[] { fort, 0 }, Ints("plantform0", "FortLevelUp"));
        Assert.Equal(("92626", 1f), (Play.Gold, Time.timeScale));
    }

    [Fact]
    public void Job3_StarRowAndFreeRowGiveForts()
    {
        Play.Start(With(("maxFortLv", 5), ("star", 10), ("FreeBuy", 1)));
        Play.Wait(2.1f);
        // The row 2 star button spends 7 of the 10 stars (the label shows 3) for a fort 2. With 3
        // left, the row 3 star button is disabled.
        Play.Do("click shopBtn", "click row2/star");
        Assert.Equal(("3", 2), (Play.Text("stars/Text"), Play.Int("plantform0")));
        Assert.False(Play.Find("row3/star").GetComponent<Button>().interactable);
        // FreeBuy 1 allows one free fort 1 in the next free slot and drops FreeBuy to 0.
        Play.Do("click row1/free");
        Play.Wait(0.3f);
        Assert.Equal(new[] { 1, 0 }, Ints("plantform1", "FreeBuy"));
        Play.Do("click shopBtn");
        Host.Run(181f, 1f);   // 3 minutes on, in long frames (the open shop stops the game)
        // After the long run with the shop open, the free row offer is back.
        Assert.NotNull(Play.Find("row1/free"));
    }

    [Fact]
    public void Job4_TwinsMergeAndFirstNewLevelOpensMergePop()
    {
        // Two fort 1s merge into a fort 2 at the target slot and the source slot empties.
        // maxFortLv rises to 2 because level 2 is new, which opens the merge popup and stops time.
        Play.Start(With(("plantform0", 1), ("plantform1", 1)));
        Play.Wait(2.1f);
        Play.Do("drag plantform0/fort1(Clone) plantform1");
        Play.Wait(0.5f);
        Assert.Equal(new[] { 0, 2, 2 }, Ints("plantform0", "plantform1", "maxFortLv"));
        Assert.NotNull(Play.Find("LevelUp(Clone)"));
        Assert.Equal(("x2", 0f), (Play.Text("MergePop(Clone)/close/double/star"), Time.timeScale));
        // The double button shows x2. Clicking it leaves 2 stars, closes the popup and resumes
        // time.
        Play.Do("click MergePop(Clone)/close/double");
        Play.Wait(0.2f);
        Assert.Equal(("2", 1f), (Play.Text("stars/Text"), Time.timeScale));
        Assert.Null(Play.Find("MergePop(Clone)"));
    }

    // A fort that is merging takes no drag: the fort it would swap with stays.
    [Fact]
    public void MergingFortCannotBeDragged()
    {
        Play.Start(With(("plantform0", 1), ("plantform1", 1), ("plantform2", 3), ("maxFortLv", 3)));
        Play.Wait(1.5f);
        // The first drag starts a merge into slot 1. The second drag takes that merging fort onto
        // slot 2 and is ignored, so slot 1 ends with fort 2 and slot 2 keeps fort 3.
        Play.Do("drag plantform0/fort1(Clone) plantform1", "drag plantform1/fort1(Clone) plantform2", "wait 0.5");
        Assert.Equal(new[] { 0, 2, 3 }, Ints("plantform0", "plantform1", "plantform2"));
        Assert.Equal("fort3(Clone)", Slot(2).name);
    }

    [Fact]
    public void Job4_DragMovesSwapsOrGoesBack()
    {
        Play.Start(With(("plantform0", 1), ("plantform1", 2), ("plantform2", 50), ("plantform3", 50)));
        Play.Wait(1.5f);
        Vector3 top = Slot(2).position;
        // Fort 1 moves to the empty slot 5, then fort 2 dropped on slot 5 swaps with it. The two
        // fort 50s stay where they were, and a fort dropped on the gold label goes back to its
        // slot.
        Play.Do("drag plantform0/fort1(Clone) plantform5", "wait 0.3", "drag plantform1/fort2(Clone) plantform5", "wait 0.3",
            "drag plantform2/fort50(Clone) plantform3", "drag plantform3/fort50(Clone) gold");
        Assert.Equal(new[] { 0, 1, 50, 50, 0, 2 }, Enumerable.Range(0, 6).Select(i => Play.Int("plantform" + i)));
        Assert.Equal(top, Slot(2).position);
    }

    [Fact]
    public void Job5_TrashcanSellsForThePriceOrCancelsBack()
    {
        Play.Start(With(("plantform0", 3), ("plantform1", 2)));
        Play.Wait(1.5f);
        Vector3 home = Slot(1).position;
        // Dropping fort 3 on the trashcan pauses the game and shows its sale price of $1,024.
        Play.Do("drag plantform0/fort3(Clone) trashcan");
        Assert.Equal(("$1,024", 0f), (Play.Text("TrashPop(Clone)/pop/gold"), Time.timeScale));
        // Yes empties the slot at once. The gold arrives over the wait and must land between 2010
        // and 1000 + 1024 = 2024.
        Play.Do("click TrashPop(Clone)/pop/yes");
        Assert.Equal((null, 0), (Slot(0), Play.Int("plantform0")));
        Play.Wait(3f);
        Assert.InRange(int.Parse(Play.Gold), 2010, 2024);
        // No closes the popup, sends fort 2 back to its saved position and resumes time.
        Play.Do("drag plantform1/fort2(Clone) trashcan", "click TrashPop(Clone)/pop/no");
        Play.Wait(0.5f);
        Assert.Equal((null, home), (Play.Find("TrashPop(Clone)"), Slot(1).position));
        Assert.Equal((2, 1f), (Play.Int("plantform1"), Time.timeScale));
    }

    [Fact]
    public void Job6_PlatformFortBreaksBricksForGoldWhileRowsComeDown()
    {
        Play.Start(With(("plantform0", 1)));
        Play.Wait(1.5f);
        Play.Do("drag plantform0/fort1(Clone) plantform11");   // the first platform fort starts the rows
        // The first drag onto a platform also sets DeagGuide to 1.
        Assert.Equal(new[] { 0, 1, 1 }, Ints("plantform0", "plantform11", "DeagGuide"));
        // After 4 seconds the broken bricks have paid gold and the progress slider has moved.
        // BrickParent has come down to a y between -1.5 and -1.3.
        Play.Wait(4f);
        Assert.True(int.Parse(Play.Gold) > 1000 && Slider.value > 0);
        Assert.InRange(GameObject.Find("BrickParent").transform.position.y, -1.5f, -1.3f);
    }

    // 1 (fort 1) x 6 (strength level 10) x 2 (rank bonus +100 %).
    [Fact]
    public void Job6_HitTakesAttackTimesBonusesOffTheLabel()
    {
        Play.Start(With(("plantform11", 1), ("league", 5), ("upLevel", 10), ("rankAddition_ATK", 100f)));
        // The labels are collected before the first wait. The loop then waits up to 3 seconds for
        // any label to change, and each change must be exactly 12.
        var labels = Bricks.Select(b => b.transform.Find("health").GetComponent<TextMesh>()).ToList();
        Play.Wait(0.1f);
        var before = labels.Select(l => l.text).ToArray();
        for (int i = 0; i < 30 && labels.Select(l => l.text).SequenceEqual(before); i++) Play.Wait(0.1f);
        var hits = labels.Select((l, i) => int.Parse(before[i]) - int.Parse(l.text)).Where(d => d != 0).ToList();
        Assert.NotEmpty(hits);
        Assert.All(hits, d => Assert.Equal(12, d));
        Assert.Null(Play.Find("DestroyPS(Clone)"));
        foreach (var b in Bricks) b.GetComponent<Brick>().healthInt = 12.5f;   // the next hit leaves 0.5: a kill
        for (int i = 0; i < 30 && !Play.Find("DestroyPS(Clone)"); i++) Play.Wait(0.1f);
        Assert.NotNull(Play.Find("DestroyPS(Clone)"));
        // Forcing a double shot puts more than one ball in flight, and each must carry the same
        // attack.
        Slot(11).Find("RealTank").GetComponent<ShootBall>().shootDouble = true;
        Play.Wait(1f);
        var balls = GameObject.Find("BallParent").transform.Cast<Transform>().ToList();
        Assert.True(balls.Count > 1);
        Assert.All(balls, b => Assert.Equal(12f, b.GetComponent<BallAtk>().atk));   // both of a double shot
    }

    [Fact]
    public void Job6_LowBricksRaiseAlarmThenClearIntoPiggyBank()
    {
        // With the drag and speed tutorials done and no fort placed, the rows reach the alarm
        // within 6 seconds. Four seconds later they are cleared, no brick sits below y 4.5, and
        // their pay went to PiggyGold instead of Gold.
        Play.Start(With(("DeagGuide", 1), ("SpeedGuide", 1)));
        Play.Wait(6f);
        Assert.NotNull(Play.Find("alarm"));
        Play.Wait(4f);
        Assert.Null(Play.Find("alarm"));
        Assert.DoesNotContain(Bricks, b => b.transform.position.y < 4.5f);
        Assert.True(int.Parse(PlayerPrefs.GetString("PiggyGold", "0")) > 0);
        Assert.Equal("1000", Play.Gold);   // it went to the piggy bank
        // After key A, every brick must be at y 5.2 or higher.
        Play.Do("key A");
        Assert.DoesNotContain(Bricks, b => b.transform.position.y < 5.2f);
    }

    [Fact]
    public void Job7_PressingAimAreaTurnsPlatformFortsToTheMark()
    {
        Play.Start(With(("plantform11", 2)));
        Play.Wait(1.5f);
        // A press at x 100 on the aim area shows the aim mark, sets AimGuide, and turns the
        // platform fort left (up.x below -0.3). Moving to x 650 turns it right.
        Play.Do("down 100 1000");
        Play.Wait(1.5f);
        Assert.NotNull(Play.Find("aim(Clone)"));
        Assert.True(Play.Int("AimGuide") == 1 && Slot(11).up.x < -0.3f);
        Play.Do("move 650 1000");
        Play.Wait(1.5f);
        Assert.True(Slot(11).up.x > 0.3f);
        // Releasing removes the mark. A press at y 1000 moved down to y 500 leaves no mark after
        // 0.2 s.
        Play.Do("up");
        Assert.Null(Play.Find("aim(Clone)"));
        Play.Do("down 500 1000", "move 500 500", "wait 0.2");
        Assert.Null(Play.Find("aim(Clone)"));
    }

    [Fact]
    public void Job8_FullSliderLeadsUpALeagueWithRankReward()
    {
        Play.Start(With(("leagueProgress", 300f)));
        // A full bar lets nextLeague open the suggest popup, which has no way down at league 0.
        // Yes goes through the upgrade prompt to the rank reward of bronze3 and +1%.
        Play.Do("click nextLeague");
        Assert.Equal("6", Play.Text("SuggestPop/window/next"));
        Assert.Null(Play.Find("SuggestPop/window/down/no"));   // none at league 0
        Play.Do("click SuggestPop/window/yes", "click upgradePop/window/yes");   // too little attack: asked first
        Assert.Equal(("bronze3", "+1%"), (Play.Text("RankPop(Clone)/league"), Play.Text("RankPop(Clone)/award/Text")));
        Play.Do("click RankPop(Clone)/yes");
        Play.Wait(2.5f);
        // The reward is stored as league 1, one star and rankAddition_ATK 1. The slider then
        // restarts at 0 of 960 and no bricks remain.
        Assert.Equal((1, 1, 1f), (Play.Int("league"), Play.Int("star"), PlayerPrefs.GetFloat("rankAddition_ATK")));
        Assert.Equal("bronze3", Play.Text("leagueName"));
        Assert.NotNull(Play.Find("badge/bronze3(Clone)"));
        Assert.Equal((0f, 960f, 0), (Slider.value, Slider.maxValue, Bricks.Length));
    }

    // Down for an ad (refused with none loaded); from league 1 the fifth clear offers a free way down.
    [Fact]
    public void Job8_DownForAnAdOrByDowngradeTutorial()
    {
        Play.Start(With(("league", 2), ("leagueProgress", 4000f), ("SpeedGuide", 1)));
        Play.Wait(2.1f);
        // Because AutoShowReward spent the loaded ad, the first request to go down prints Ad not
        // ready. After a 2.1 s wait a second click goes through to league 1.
        TTADManager.Instance.AutoShowReward();   // uses up the loaded ad
        Play.Wait(0.1f);
        Assert.Contains("Ad not ready", Printed("click nextLeague", "click SuggestPop/window/down/no"));
        Play.Wait(2.1f);
        Play.Do("click SuggestPop/window/down/no");
        Play.Wait(2.5f);
        Assert.Equal((1, "bronze3"), (Play.Int("league"), Play.Text("leagueName")));
        Assert.Null(Play.Find("SuggestPop"));
        // Five full-screen clears at league 1 bring the downgrade tip into the suggest popup. Its
        // tutorial drops the player to league 0 and sets DowngradeGuide to 1.
        for (int i = 0; i < 5; i++) { Progress.Instance.AllScreenKill(true); Play.Wait(1.1f); }
        Assert.NotNull(Play.Find("SuggestPop/window/down/downgradeTip"));
        Play.Do("click downgradeGuide");
        Play.Wait(2.5f);
        Assert.Equal(new[] { 0, 1 }, Ints("league", "DowngradeGuide"));
        Assert.Equal(("bronze4", null), (Play.Text("leagueName"), Play.Find("SuggestPop")));
    }
}
