/*
 * Drives the upgrade shop, the menu and settings, the cheat panel, screen fitting, visual effects,
 * tips and the challenge levels through Play. It checks UI state, stored prefs and printed console
 * lines. Small helpers read the scene: Any also finds inactive objects while On sees only active
 * ones, T and Art read texts and sprite names, Out captures what an action prints, and Field types
 * into a cheat field and presses its button. Level tests call ToChallenge before clicking a level.
 * Dispose fails any test that logged a script exception.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;

// Jobs 18 to 26 (JOBS.md) and the rules they rest on.
public class ShopSettingsChallengeTests : IDisposable
{
    public void Dispose() => Empty(Host.Errors);
    static GameObject Any(string path) => Play.Find(path, true);
    static bool On(string path) => Play.Find(path) != null;
    static string T(string path) => Any(path).GetComponent<Text>().text;
    static float Alpha(string path) => Any(path).GetComponent<Graphic>().color.a;
    static Transform Tr(string path) => Play.Find(path).transform;
    static string Art(string path) => Play.Find(path).GetComponent<Image>().sprite.name;
    static int Sounds => UnityEngine.Object.FindObjectsOfType<AudioSource>().Length;
    static bool Open(string button) => Play.Find(button).GetComponent<Button>().interactable;
    static void ToChallenge() { Play.Do("call LevelMode.OnPlayBtn"); Play.Wait(1); }
    static void Do(params string[] commands) => Play.Do(commands);
    static void Wait(float seconds) => Play.Wait(seconds);
    static string[] Field(string f, string v) => new[] { $"type Cheat/{f} {v}", $"click Cheat/{f}/button" };

    static string Out(Action a) { var o = Console.Out; var w = new StringWriter(); Console.SetOut(w); try { a(); } finally { Console.SetOut(o); } return w.ToString(); }

    // Aims by hand at each brick left until none is left.
    static void ClearLevel()
    {
        // The loop stops after 30 rounds even if bricks remain. Each round turns the brick's world
        // position into screen pixels and holds a press there for 1.5 s, so the forts aim and
        // shoot at it.
        for (int i = 0; i < 30 && GameObject.FindGameObjectWithTag("Brick") is GameObject b; i++)
        {
            Vector3 p = Camera.main.WorldToScreenPoint(b.transform.position);
            Do($"down {p.x:0} {p.y:0}"); Wait(1.5f); Do("up");
        }
    }

    [Fact]
    public void Job18_DiscountBoughtOwnedNextOpened_TooLittleGoldRefused()
    {
        Play.Start(("Gold", "50000"));
        // otherBtn switches the shop to the upgrade view and hides the fort list, which fortBtn
        // brings back.
        Do("call ShootShop.OnShopBtn", "click otherBtn"); Wait(0.2f);
        False(On("shop/content"));
        // Discount level 1 costs 46000 of the 50000, marks itself owned, unlocks discount 2 and
        // leaves discount 3 locked. The main buy price drops to $95.
        Do("click discount1/button");
        Equal("4000", Play.Gold);
        True(On("discount1/owned") && !On("discount2/lock") && On("discount3/lock"));
        Equal("$95", T("buy/button/price"));
        // The remaining 4000 gold cannot pay for strength 1, so a toast is printed.
        Contains("[toast] Not enough money", Out(() => Do("click strength1/button")));
        Do("click fortBtn");
        True(On("shop/content") && !On("otherView"));
    }

    // Discount level d lowers prices, strength u raises attack; lower levels owned, higher locked.
    [Theory]
    [InlineData(1, 1, "$100", "$320", 1f)]
    [InlineData(3, 2, "$85", "$272", 1.05f)]
    [InlineData(10, 10, "$30", "$96", 6f)]
    public void UpgradeLevelsSetPricesAttackAndOwnership(int d, int u, string p1, string p2, float atk)
    {
        // Both row prices scale by one factor: with d=3, 85/100 = 272/320 = 0.85. The platform
        // fort 1's balls carry the attack set by u, from 1 at level 1 to 6 at level 10.
        Play.Start(("downLevel", d), ("upLevel", u), ("plantform10", 1), ("DeagGuide", 1)); Wait(1);
        Equal(atk, Any("BallParent").GetComponentInChildren<BallAtk>().atk, 3);
        Do("call ShootShop.OnShopBtn", "click otherBtn"); Wait(0.2f);
        Equal(p1, T("row1/button/price"));
        Equal(p2, T("row2/button/price"));
        // Each level below the current one is owned and each above it is locked. The current level
        // is neither.
        foreach (var (kind, lv) in new[] { ("discount", d), ("strength", u) })
            for (int i = 1; i <= 9; i++)
                Equal((lv > i, i > lv), (On(kind + i + "/owned"), On(kind + i + "/lock")));
    }

    [Fact]
    public void Job19_MenuSettingsSwitchesAndButtonFeedback()
    {
        Play.Start(); Wait(0.5f);
        Do("click menuBtn"); Wait(0.3f);
        // Opening the menu slides it to x -313, and the menu mask slides it back to -437.
        Equal(-313, Tr("Menu").localPosition.x, 0);
        int sounds = Sounds;
        // While both switches are on, a click prints a light haptic and adds one AudioSource. The
        // setting button grows past scale 1.02 and its popup pauses time.
        Contains("[haptic] light", Out(() => Do("click setting")));
        Equal(sounds + 1, Sounds);
        Wait(0.1f); True(Tr("setting").localScale.x > 1.02f);
        True(On("settingPop") && Time.timeScale == 0);
        // Audio and taptic switch to their off sprites. After that, close prints no haptic and
        // adds no sound, and closing the popup resumes time.
        Do("click audio", "click taptic");
        Equal("audioOff tapticOff", Art("audio") + " " + Art("taptic"));
        sounds = Sounds;
        DoesNotContain("[haptic]", Out(() => Do("click close")));
        Equal(sounds, Sounds);
        Wait(0.3f); True(!On("settingPop") && Time.timeScale == 1);
        Do("click menuMask"); Wait(0.3f);
        Equal(-437, Tr("Menu").localPosition.x, 0);
    }

    [Fact]
    public void Job20_CheatPanelOpensAfter628TapsAndItsFieldsApply()
    {
        Play.Start(); Wait(0.5f);
        Do("click menuBtn", "click setting", "click cheatStart");
        // Tapping the three points 6, 2 and 8 times, in that order, opens the cheat panel.
        foreach (var (p, n) in new[] { ("point1", 6), ("point2", 2), ("point3", 8) })
            Do(Enumerable.Repeat("click " + p, n).ToArray());
        Wait(0.2f);
        True(On("Cheat"));
        // The star field is entered twice, and the empty second entry leaves it at 50. Gold adds
        // 12345 to the starting 1000 ($13,345) and unlock sets maxFortLv to 50. League 7 shows as
        // silver1 once the panel is closed.
        foreach (var (f, v) in new[] { ("star", "50"), ("gold", "12345"), ("league", "7"), ("star", "") }) Do(Field(f, v));
        Do("click Cheat/unlock");
        Equal("50", T("stars/Text"));
        Equal("$13,345", T("gold/Text"));
        Equal(50, Play.Int("maxFortLv"));
        Do("click Cheat/back", "click close");
        False(On("Cheat"));
        Wait(2.5f); Equal("silver1", T("leagueName"));
        Do("click setting", "activate Cheat", "click Cheat/reset"); Wait(0.2f);   // reset with the settings window pausing
        // Reset returns gold to $1,000 and time to normal speed, although the settings window had
        // paused it.
        Equal("$1,000", T("gold/Text"));
        Equal(1f, Time.timeScale);
    }

    // The cheat fields parse whole numbers (gold takes decimals); the league is capped at 45.
    [Theory]
    [InlineData("league", "99", "league", 45)]
    [InlineData("star", "7", "star", 7)]
    [InlineData("gold", "2.5e3", "Gold", "3500")]
    public void CheatFieldsParseAndCapTheLeague(string field, string text, string key, object stored)
    {
        Play.Start();
        Do("activate Cheat"); Do(Field(field, text));
        // Host.Prefs holds what was stored. Gold 2.5e3 adds 2500 to the starting 1000 and is
        // stored as the string 3500.
        Equal(stored, Host.Prefs[key]);
    }

    [Fact]
    public void Job21_LevelModeSavesTimesAndLoadsChallenge_KeyDClearsInADevelopmentBuild()
    {
        Play.Start(("DeagGuide", 1), ("moneyTimeInt", 300), ("AutoMergeTime", 400)); Wait(3);
        Do("key D");   // a release build
        Equal(1, Play.Int("DeagGuide"));
        ToChallenge();
        True(On("challengeUI"));
        // Entering level mode counts the saved timers down by the time spent, so 300 and 400 each
        // lose 2 to 6. It also stores the current time as offlineTime in binary form.
        InRange(Play.Int("moneyTimeInt"), 294, 298);
        InRange(Play.Int("AutoMergeTime"), 394, 398);
        InRange((DateTime.Now - DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("offlineTime")))).TotalSeconds, 0, 60);
        // Key D leaves the prefs alone unless UNITY_DEVELOPMENT_BUILD is set, and then it clears
        // them all. The finally block removes the variable so later tests run as a release build.
        Do("key D");
        NotEmpty(Host.Prefs);
        Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", "1");
        try { Do("key D"); } finally { Environment.SetEnvironmentVariable("UNITY_DEVELOPMENT_BUILD", null); }
        Empty(Host.Prefs);
    }

    // Wide: narrower viewport, canvases match height; 2.16 tall: top bar lower; narrow: bigger camera.
    [Theory]
    [InlineData(1536, 2048, 6.67, 610, 0.125, 1)]
    [InlineData(1080, 2340, 6.67, 570.22, 0, 0)]
    [InlineData(600, 1500, 7.03125, 610, 0, 0)]
    public void Job22_ScreenFitting(int w, int h, double size, double goldY, double x, float match)
    {
        // The screen is set before the start and restored to 750x1334 in finally. At 1536x2048 the
        // centered viewport keeps 1 - 2 x 0.125 = 0.75 of the width. 1080x2340 puts the gold bar
        // at y 570.22, and 600x1500 gives a camera size of 7.03125.
        Host.SetScreen(w, h);
        try
        {
            Play.Start(); Wait(0.2f);
            Equal(size, Camera.main.orthographicSize, 3);
            Equal(goldY, Tr("gold").localPosition.y, 2);
            Equal(x, Camera.main.rect.x, 0.002);
            Equal(1 - 2 * x, Camera.main.rect.width, 0.002);
            foreach (var c in new[] { "Canvas", "CanvasTop" }) Equal(match, Play.Find(c).GetComponent<CanvasScaler>().matchWidthOrHeight);
            Equal(60, Application.targetFrameRate);
        }
        finally { Host.SetScreen(750, 1334); }
    }

    [Fact]
    public void Job23_EffectsPlayAsTheyAreShown()
    {
        Play.Start(("plantform0", 1), ("plantform1", 1)); Wait(0.5f);
        // Each effect is checked by what it changes over time, such as position, alpha, scale or
        // rotation, measured before and after the waits.
        var hand = Tr("buyFinger/hand").localPosition;
        Do("activate bossTip", "activate fullTip", "activate 5XAmia", "activate levelModeBtn/tip", "activate Cheat");
        Do(Field("league", "1")); Do("click Cheat/back"); Wait(0.5f);
        NotEqual(hand, Tr("buyFinger/hand").localPosition); // BuyFinger
        True(Alpha("plantform10/light") > 1); // FortLight
        NotEqual(Vector3.one, Tr("UFO/ps").localScale); // EventPS
        NotEqual(0, Tr("levelModeBtn/tip").localEulerAngles.z); // ChallengeTip
        True(Any("5XAmia/ps").GetComponent<SpriteRenderer>().size.x < 1); // FivePs
        True(Tr("5XAmia/move").position.x > -8); // FiveAnima
        // Setting the league to 1 in the cheat panel puts a level-up effect on the bronze3 badge.
        // After 1.5 s that effect, the full tip and 5XAmia are gone.
        True(On("bronze3(Clone)/LevelUp(Clone)"));
        Wait(1.5f);
        True(Alpha("bossTip") < 1); // BossTip
        False(On("fullTip") || On("LevelUp(Clone)") || On("5XAmia")); // FullTip, CFX_AutoDestructShuriken
        True(Tr("goldDown").childCount > 0); // GoldDown
        Do("activate passAnima"); Wait(0.5f);
        Equal(1, Alpha("passAnima"), 1); // PassAnima
        Wait(4);
        False(On("bossTip"));
        var mesh = Any("fontMesh").GetComponent<MeshFilter>().mesh; // CustomFontMeshGenerator
        // The font mesh has six triangle indices for every four vertices, two triangles per quad.
        // The second quad's first and third corners are at (8,16) and (16,0).
        Equal(mesh.vertices.Length / 4 * 6, mesh.triangles.Length);
        Equal(new Vector3(8, 16, 0), mesh.vertices[4]);
        Equal(new Vector3(16, 0, 0), mesh.vertices[6]);
        // Dragging fort 1 onto fort 1 opens the merge popup, whose left part rotates. The stored
        // reference compares equal to null once the popup is destroyed.
        Do("drag plantform0 plantform1"); Wait(0.8f);
        var left = Play.Find("MergePop(Clone)/left");
        NotEqual(0, left.transform.localEulerAngles.z); // MergePunch
        Do("activate EventPop", "activate turntablePop", "activate bound0", "activate SuggestPop", "activate downgradeTip");
        var tip = Tr("downgradeTip").localPosition;
        Wait(0.3f);
        True(Alpha("EventPop/ufo") < 1 && Alpha("bound0") < 1); // PopUfo, TurntableBound
        NotEqual(tip, Tr("downgradeTip").localPosition); // DowngradeTip
        Wait(1.5f);
        True(left == null);
    }

    [Fact]
    public void Job24_ToastAndPositionedTipRisesAndGoes()
    {
        Play.Start();
        // A tip without a position is only printed as a toast. One with a world position spawns
        // tip(Clone), whose text rises past y 30 in 0.5 s and is gone by 1.1 s.
        Contains("[toast] Hello", Out(() => Do("call TipPop.GenerateTip Hello 3")));
        TipPop.GenerateTip("Up", 1f, new Vector3(1, 2, 0));
        Equal("Up", T("tip(Clone)/Text"));
        Wait(0.5f); True(Tr("tip(Clone)/Text").localPosition.y > 30);
        Wait(0.6f); False(On("tip(Clone)"));
    }

    [Fact]
    public void Job25_LevelListTriesLocksTutorialAndRetryPop()
    {
        Play.Start(("ChallengeGuide", 2));
        ToChallenge();
        True(On("guide") && On("levelFinger"));
        // ChallengeGuide 2 shows the level tutorial, and entering level 1 hides it and takes a
        // try, leaving 2/3. Two more give-ups use the rest, so the fourth click meets 0/3 and the
        // retry popup.
        Do("click lv1"); Wait(0.6f);
        True(!On("guide") && !On("challengeUI") && On("challenge1(Clone)"));
        Equal("2/3", T("triesNum"));
        for (int i = 0; i < 2; i++) { Do("click giveUp", "click lv1"); Wait(0.6f); }
        Do("click giveUp", "click lv1");
        Equal("0/3", T("triesNum"));
        // No keeps the list. Yes starts the level anyway and closes the popup.
        Do("click RetryPop(Clone)/no", "click lv1", "click RetryPop(Clone)/yes"); Wait(1);
        True(On("challenge1(Clone)") && !On("RetryPop(Clone)"));
    }

    [Fact]
    public void Job26_PassedLevelPaysAndOpensNext_RestartAndHome()
    {
        Play.Start(("DeagGuide", 1));
        ToChallenge();
        Challenge.Instance.challenges[0].transform.Find("RealTank").GetComponent<ShootBall>().shootAtack = 1.5f;   // the last hit leaves 0.5 health
        Do("click lv1"); Wait(0.6f);
        float y = Tr("bricks").position.y;
        // Clearing the level lowers the brick block and stops the fort shooting. Yes on the pass
        // popup pays 10 stars, and double on level 2 pays 20 more, for 30.
        ClearLevel();
        True(Tr("bricks").position.y < y);
        False(Play.Find("challenge1(Clone)/RealTank").GetComponent<ShootBall>().shootSwitch);
        Do("click PassPop(Clone)/yes"); Wait(0.6f);
        Equal(10, Play.Int("star"));
        Equal("1/50", T("passNum"));
        True(On("lv1/passed") && Open("lv2"));
        Do("click lv2"); Wait(0.6f);
        ClearLevel();
        Do("click PassPop(Clone)/double"); Wait(0.6f);
        Equal(30, Play.Int("star"));
        Equal("2/50", T("passNum"));
        // Restart from level 3 returns to the level list without the level.
        Do("click lv3"); Wait(0.6f); Do("click restart"); Wait(0.6f);
        True(On("challengeUI") && !On("challenge3(Clone)"));
        // Ten minutes in the levels, then home: no offline popup.
        PlayerPrefs.SetString("offlineTime", DateTime.Now.AddMinutes(-10).ToBinary().ToString());
        Do("click home"); Wait(0.5f);
        True(On("plantforms") && !On("offlinePop"));
    }

    // Below maxUnLockLv passed, it open, above locked; the tip shows while tries remain.
    [Theory]
    [InlineData(1, 3)]
    [InlineData(4, 0)]
    [InlineData(51, 1)]
    public void LevelsUnlockInOrder_TipShowsWhileTriesRemain(int max, int tries)
    {
        // With max 4, levels 1 to 3 show passed, level 4 is the only open button, and 5 to 50 are
        // locked. passNum reads max - 1, so 51 gives 50/50 with every level passed. The mode
        // button's tip shows only while tries remain.
        Play.Start(("DeagGuide", 1), ("maxUnLockLv", max), ("RemainChallenge", tries)); Wait(0.2f);
        Equal(tries > 0, On("levelModeBtn/tip"));
        ToChallenge();
        Equal($"{max - 1}/50", T("passNum"));
        Equal($"{tries}/3", T("triesNum"));
        for (int lv = 1; lv <= 50; lv++)
            Equal((max > lv, lv > max, lv == max), (On($"lv{lv}/passed"), On($"lv{lv}/lock"), Open($"lv{lv}")));
    }
}
