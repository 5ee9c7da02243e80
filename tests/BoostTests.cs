/*
 * Exercises the game's boost features end to end under xUnit: each test seeds PlayerPrefs through
 * Start, drives frames and UI commands through Do, Wait and Idle, and then asserts on label text,
 * stored prefs, time scale and object state. Fire measures the fort's firing interval by stepping
 * 1/30 s frames, WithTimeServer runs a local time server and points UNITY_WWW_REDIRECT at it, NoAd
 * captures console output to spot the "Ad not ready" toast, and Restart quits and restarts the
 * program with new prefs. The tests share process-wide state: the environment variable,
 * Console.Out and static game fields.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using DG.Tweening;
using Xunit;
using static Play;

// Jobs 9 to 17: auto merge, speed-up, UFO, packages, piggy bank, lucky wheel, check-in, offline earnings, stars.
public class BoostTests
{
    [Fact]
    public void Job9_AutoMergeCountsDownAndGoesOnAfterARestart()
    {
        Start(("star", 15), ("plantform0", 1), ("plantform1", 1));
        Do("wait 2.1", "click autoMergeBtn", "click autoMergePop/window/star", "wait 1.2");
        // Buying auto merge for 10 of the 15 stars leaves "5"; the two level-1 forts have merged
        // into slot 0 as fort2, and plantform1 is empty (0).
        Assert.Equal(("5", "09:59", "fort2(Clone)", 0), (Text("stars/Text"), Text("autoMergeBtn/cd/Text"), Slot(0), Int("plantform1")));
        Do("click autoMergeBtn", "click autoMergePop/window/double");
        Assert.True(NoAd("click autoMergePop/window/double"));
        Assert.Equal(("10", false, "19:59"), (Text("autoMergePop/window/star/price"), On("autoMergePop/window/star"), Text("autoMergeBtn/cd/Text")));
        // The restart stores a quit time 100 s ago, so the countdown must show the stored
        // AutoMergeTime less those 100 s, formatted by the game's own Timer.
        Restart(("offlineTime", Ago(100)));
        Assert.Equal(Timer.Instance.FormatTime(Int("AutoMergeTime") - 100), Text("autoMergeBtn/cd/Text"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Job10_SpeedUpDoublesTheRateAndAddsTime()
    {
        Start(("star", 15), ("plantform10", 1), ("DeagGuide", 1));
        // The baseline interval and trail state, taken before any speed-up is bought.
        var (normal, trails) = Fire();
        Wait(2.1f); // an ad loaded
        Do("click speedUpBtn");
        int stars = Int("star"); // the bricks go on falling: the paid stars are read with no frame between
        Host.Click(Find("SpeedUpPop/star"));
        string paid = Text("stars/Text");
        Do("click SpeedUpPop/double");
        // In stars - 10 + "" the subtraction runs first and the number then becomes text, so 15
        // stars read before the buy compare as "5".
        Assert.Equal((stars - 10 + "", "05:00", false), (paid, Text("SpeedUpPop/timeBar/time"), On("SpeedUpPop/star")));
        Assert.True(NoAd("click SpeedUpPop/double"));
        Do("click SpeedUpPop/no", "click speedUpBtn");
        // The star buy gave 05:00 and the ad buy added another 300 s, which reopening the popup
        // shows as 10:00.
        Assert.Equal("10:00", Text("SpeedUpPop/timeBar/time"));
        var (fast, fastTrails) = Fire();
        // The 1.7 to 2.1 band allows for the 1/30 s frame step when timing the shots.
        Assert.InRange(normal / fast, 1.7f, 2.1f);
        Assert.Equal((false, true), (trails, fastTrails));
    }

    // Kept over a restart, 300 s more per buy (at most 3600), the end.
    [Theory, InlineData(0, 1, 0, "05:00", 0.5f), InlineData(3000, 1, 0, "55:00", 0.5f), InlineData(3400, 1, 0, "60:00", 0.5f), InlineData(2, 0, 3, "00:00", 1f)]
    public void SpeedUpCountdown(int stored, int buys, float wait, string shown, float rate)
    {
        // Worked cases: 3000 s stored plus one 300 s buy shows "55:00"; 3400 + 300 is capped at
        // 3600, "60:00"; 2 s with no buy runs out during the 3 s wait, "00:00", and speed returns
        // to 1.
        Start(("moneyTimeInt", stored), ("star", 50));
        Do("wait " + (wait + 0.1f), "click speedUpBtn");
        for (int i = 0; i < buys; i++) Do("click SpeedUpPop/star");
        Do("click SpeedUpPop/no", "click speedUpBtn");
        Assert.Equal((shown, rate), (Text("SpeedUpPop/timeBar/time"), ShootShop.Instance.speed));
    }

    [Fact]
    public void Job11_UfoOffersFourFortsOrFiveFoldEarnings()
    {
        Start(("star", 15), ("DeagGuide", 1));
        var ufo = Find("UFO").transform;
        Vector3 home = ufo.position;
        // The UFO stays home through 49.5 s and has moved within one more second, so its first
        // flight starts between those times.
        Idle(49.5f);
        Assert.Equal(home, ufo.position);
        Wait(1);
        Assert.NotEqual(home, ufo.position);
        Offer("package");
        Do("click EventPop/package/star", "wait 1.5");
        Assert.Equal(4, Packages());
        Offer("package");
        Do("click EventPop/package/double", "wait 0.1");
        Assert.Equal(1, FlyDiamond.Instance.addtion);   // forts only
        Do("wait 2.1");
        Offer("earnings");
        Do("click EventPop/earnings/double", "wait 0.1");
        Assert.True(FlyDiamond.Instance.addtion == 5 && Find("5XAmia"));
        Offer("earnings");
        Assert.True(NoAd("click EventPop/earnings/double") && !On("EventPop/earnings/star"));
        Do("click EventPop/no", "wait 3");
        Assert.True(Find("goldDown/goldCoin(Clone)"));
        // After 61 s the fivefold earnings are over, the falling coins are gone and the UFO is
        // home; the next flight follows within a further 77 s.
        Idle(61);
        Assert.True(FlyDiamond.Instance.addtion == 1 && !Find("goldDown") && ufo.position == home);
        Idle(77);
        Assert.NotEqual(home, ufo.position);
    }

    // Each buy in the offer (stars or ad) starts the next flight once, 140 s on.
    [Theory, InlineData(1, "package/star"), InlineData(1, "package/double"), InlineData(2, "earnings/star"), InlineData(2, "earnings/double")]
    public void UfoBuyStartsOneFlight(int type, string button)
    {
        Start(("star", 15), ("DeagGuide", 1));
        Idle(50.5f);
        Do("click UFO");
        GameObject pop = Find("EventPop");
        pop.SetActive(false);   // the offer the click drew, shown again as the given type
        pop.GetComponent<EventPop>().type = type;
        Do("activate EventPop", "click EventPop/" + button, "wait 0.1");
        // 139.4 s of idling plus 0.7 s crosses the 140 s mark; DOKill returns how many tweens it
        // killed, so 1 means exactly one flight tween is running.
        Idle(139.4f);
        Wait(0.7f);
        Assert.Equal(1, Find("UFO").transform.DOKill());
    }

    static void Offer(string which)
    {
        // Closes any open offer and clicks the UFO again until the wanted offer type is showing;
        // the do-while clicks at least once.
        do Do(Find("EventPop") ? "click EventPop/no" : "wait 0", "click UFO");
        while (!Find("EventPop/" + which));
        // An open offer pauses the game.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void Job12_PackagesEvery20sThenABigBox()
    {
        Start(("DeagGuide", 1), ("maxFortLv", 6));
        Idle(20.6f);
        int slot = Find("Canvas/fortPackage(Clone)").GetComponent<FortPackage>().index;
        // The package waits over a slot whose stored fort level is already 3.
        Assert.Equal(3, Int("plantform" + slot));
        Do("click Canvas/fortPackage(Clone)");
        Assert.Equal("fort3(Clone)", Slot(slot));
        Idle(100);
        Assert.Equal(5, Plantform.Instance.plantforms_go.Count(f => f && f.name == "fort3(Clone)"));
        Do("click Canvas/fortPackage_big(Clone)");
        // Right after a video no ad is ready, and the big box popup keeps the game paused.
        Assert.True(NoAd("click packageMask/packagePop/ad", true) && Time.timeScale == 0);
        // After 2.1 s an ad is loaded; claiming through it gives four packages and resumes play.
        Do("wait 2.1", "click packageMask/packagePop/ad", "wait 1.5");
        Assert.True(!Find("packageMask") && Time.timeScale == 1 && Packages() == 4);
    }

    [Fact]
    public void Job13_PiggyBankFillsAndPaysForAnAd()
    {
        Start();
        Do("key A", "wait 3", "click piggy");
        // The piggy amount is stored as a string and read back as a float to compare with the
        // popup label.
        float piggy = float.Parse(PlayerPrefs.GetString("PiggyGold"));
        Assert.Equal((0f, piggy + "$"), (Time.timeScale, Text("piggyPop/window/gold")));
        Do("click piggyPop/window/no");
        Assert.Equal(1f, Time.timeScale);
        Do("click piggy", "click piggyPop/window/yes", "click piggy");
        Assert.True(NoAd("click piggyPop/window/yes"));
        Do("click piggyPop/window/no", "wait 3");
        // A margin of 5 gold either side of 1000 plus the piggy amount.
        Assert.InRange(float.Parse(Play.Gold), 995 + piggy, 1005 + piggy);
        Assert.True(piggy > 0 && PlayerPrefs.GetString("PiggyGold") == "0");
    }

    // Three free ad spins, then stars: 5, 10, 15, 20, 20.
    [Fact]
    public void Job14_WheelSpinsForFreeAdsOrRisingStars()
    {
        Start(("star", 80), ("DeagGuide", 1));
        Do("wait 2.1", "click turntableBtn", "click turntable/double");
        Assert.True(NoAd("click turntable/double") && Time.timeScale == 0);
        string paid = "";
        // The ad spin before the loop and the first two loop spins use the three free ad spins;
        // the other five cost stars, recorded as "5 10 15 20 20 ".
        for (int i = 0; i < 7; i++)
        {
            Wait(3.2f);
            int stars = Int("star"); // after the last spin's prize
            // During each spin exactly one highlight is active.
            Assert.Single(TurnTable.Instance.bounds, b => b.activeSelf);
            Do(i < 2 ? "click turntable/double" : "click turntable/star");
            paid += i < 2 ? "" : stars - Int("star") + " ";
        }
        Assert.Equal(("(0/3)", false, "5 10 15 20 20 "), (Text("turntable/free"), On("turntable/double"), paid));
        Do("wait 3.2");
        // The star button is open exactly when at least 20 stars remain.
        Assert.Equal(Int("star") >= 20, On("turntable/star"));
        Do("click turntable/no", "wait 0.4");
        Assert.True(!Find("turntablePop") && Time.timeScale == 1);
    }

    // No server: nothing. The retried check reaches it: the dailies reset, the check-in opens after the offline popup.
    [Fact]
    public void Job15_16_ANewDayFromTheTimeServer()
    {
        WithTimeServer(url =>
        {
            // First WWW is sent to a free port with nothing listening, so every time request
            // fails.
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "http://127.0.0.1:" + FreePort());
            // Each entry is a pref, its seeded value and the value expected after a new day.
            var daily = new (string, int, int)[] { ("NewDay", 0, 1), ("giftLevel", 4, 1), ("adViewNumber", 2, 0), ("FreeTurnTable", 0, 3),
                ("RemainChallenge", 0, 3), ("buyStarNumTable", 20, 5), ("hasDaily4", 1, 0), ("daily5", 1, 0), ("daily6", 1, 0), ("CheckInDay", 3, 3) };
            Start(daily.Select(d => (d.Item1, (object)d.Item2)).Append(("DeagGuide", 1)).Append(("offlineTime", Ago(600))).ToArray());
            // A done check that never holds runs the whole 6 s.
            Until(() => false, 6);
            Assert.False(Find("checkInPop") || Find("menuBtn/tip") || Int("NewDay") == 1);
            Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", url);
            // Pointed at the running server, the retried check must reach it and start the new
            // day.
            Until(() => Int("NewDay") == 1);
            Assert.All(daily, d => Assert.Equal(d.Item3, Int(d.Item1)));
            Assert.False(Find("checkInPop"));
            Do("click offlinePop/window/yes");
            Until(() => Find("checkInPop"));
            Assert.Equal((0f, 3), (Time.timeScale, Marked()));
            Do("click checkInPop/content/double", "wait 0.1");
            // Day 3 pays 15 stars, doubled by the ad to 30, and marks a fourth day.
            Assert.Equal(("30", 4, true), (Text("stars/Text"), Marked(), (bool)Find("checkInPop/content/tomorrow")));
        });
    }

    // Claimed days are marked; the eighth starts the week again.
    [Theory, InlineData(0, 5), InlineData(1, 7), InlineData(2, 10), InlineData(3, 15), InlineData(4, 20), InlineData(5, 30), InlineData(6, 40), InlineData(7, 5)]
    public void CheckInDays(int day, int stars)
    {
        // Day 7 wraps to 0 through day % 7, so it marks no day and pays 5 like day 0.
        Start(("NewDay", 1), ("CheckInDay", day));
        Do("click checkInBtn");
        Assert.True(Marked() == day % 7 && NoAd("click checkInPop/content/double", true));
        Do("click checkInPop/content/yes");
        // Claiming adds the reward, marks one more day and clears NewDay.
        Assert.Equal((stars, day % 7 + 1, 0), (Int("star"), Marked(), Int("NewDay")));
    }

    /// <summary>
    /// Counts the days 1 to 7 whose "getted" marker is found.
    /// </summary>
    static int Marked() => Enumerable.Range(1, 7).Count(d => Find("checkInPop/content/day" + d + "/getted"));

    // Gold for the minutes away (at most 180): once, 10/3 for an ad, twice for 10 stars; none under 5 or after the challenge.
    [Theory, InlineData(4, 0, null, 0, 1000), InlineData(10, 0, "yes", 0, 3400), InlineData(300, 0, "yes", 0, 44200), InlineData(10, 0, "double", 0, 9000),
        InlineData(10, 0, "star", 15, 5800), InlineData(10, 0, "star", 9, 1000), InlineData(10, 1, null, 0, 1000)]
    public void Job16_OfflineEarnings(int minutes, int fromChallenge, string button, int stars, int gold)
    {
        Start(("DeagGuide", 1), ("TotalLevel", 2f), ("offlineTime", Ago(minutes * 60)), ("FromChallenge", fromChallenge), ("star", stars));
        // The expected label is 240 gold a minute, capped at 180 minutes: 10 min shows "$2,400",
        // 300 min shows "$43,200"; under 5 min or after a challenge there is no popup.
        string shown = minutes < 5 || fromChallenge == 1 ? null : minutes > 180 ? "$43,200" : "$2,400";
        Assert.Equal(shown, Find("offlinePop") ? Text("offlinePop/window/gold") : null);
        if (button != null) Do("click offlinePop/window/" + button, "wait 4");
        // Worked gold from 1000: yes gives 3400, the capped case 44200, the ad 2400 × 10/3 + 1000
        // = 9000, stars 4800 + 1000 = 5800 for 10 stars; with 9 stars nothing is paid.
        Assert.Equal((gold + "", stars >= 10 ? stars - 10 : stars, 0), (Play.Gold, Int("star"), Int("FromChallenge")));
    }

    // Shown again with enough stars, the star button is open again.
    [Fact]
    public void OfflineStarButtonOpensAgainWithEnoughStars()
    {
        Start(("DeagGuide", 1), ("offlineTime", Ago(600)), ("star", 9));
        Assert.False(On("offlinePop/window/star"));
        Do("click offlinePop/window/yes", "wait 4");
        // The pref is raised directly and the popup shown again, so the button must re-read the
        // star count when activated.
        PlayerPrefs.SetInt("star", 15);
        Do("activate offlinePop");
        // Open again means interactable and a fully opaque image.
        Assert.Equal((true, 1f), (On("offlinePop/window/star"), Find("offlinePop/window/star").GetComponent<UnityEngine.UI.Image>().color.a));
    }

    // Tiers: 5 for 2 ads, 7 for 3, 10 for 5, then received; the window pauses; the star page slides in and out.
    [Theory, InlineData(1, 0, 5, "+5", "1/2"), InlineData(1, 1, 5, "+7", "0/3"), InlineData(2, 2, 7, "+10", "0/5"), InlineData(3, 4, 10, "+10", "RECEIVED"), InlineData(4, 0, 0, "+10", "RECEIVED")]
    public void Job17_StarGiftTiersAndStarPage(int level, int views, int paid, string reward, string progress)
    {
        Start(("giftLevel", level), ("adViewNumber", views));
        Do("wait 2.1", "click Canvas/starGiftBtn", "click starGift/double", "wait 0.1");
        // The open gift window pauses the game; with level 3 and 4 views, one more ad completes
        // the 10-star tier and shows RECEIVED.
        Assert.Equal((paid, reward, progress, 0f), (Int("star"), Text("starGift/star"), Text("starGift/number"), Time.timeScale));
        Assert.Equal(progress != "RECEIVED", NoAd("click starGift/double"));
        Do("click starGift/no", "wait 0.3", "click starShopBtn", "wait 0.4");
        // The star page has slid to y 0 and keeps the game paused; the gift background is gone.
        Assert.Equal((false, 0f, 0f, paid + ""), ((bool)Find("starGiftBG"), Time.timeScale, Find("StarShop").transform.localPosition.y, Text("StarShop/star")));
        Do("click StarShop/no", "wait 0.4");
        // Closing slides the page back to y 2436 and resumes play.
        Assert.Equal((1f, new Vector3(0, 2436, 0)), (Time.timeScale, Find("StarShop").transform.localPosition));
    }

    // Seconds between shots of the platform fort (over three intervals), and whether its balls have trails.
    static (float, bool) Fire()
    {
        // New balls are spotted as children of BallParent not seen before.
        var balls = Find("BallParent").transform;
        var seen = new System.Collections.Generic.List<Transform>(balls.Cast<Transform>());
        int old = seen.Count;
        float start = 0;
        Transform fresh = null;
        bool trail = false;
        // Runs until four new balls appear or 20 s pass; timing from the first to the fourth spans
        // three intervals.
        for (float t = 0; seen.Count < old + 4 && t < 20; t += 1 / 30f)
        {
            Host.Run(1 / 30f, 1 / 30f);
            if (fresh) trail = fresh.GetComponent<TrailRenderer>().enabled;   // read once its Start has run, before it can fall out
            fresh = null;
            foreach (Transform b in balls)
            {
                if (seen.Contains(b)) continue;
                seen.Add(b);
                fresh = b;
                // The clock starts at the first new ball, not at the start of the loop.
                if (seen.Count == old + 1) start = Time.time;
            }
        }
        return ((Time.time - start) / 3, trail);
    }

    // The time server stand-in on a free port, UNITY_WWW_REDIRECT pointing at it during the test.
    static void WithTimeServer(Action<string> test)
    {
        string root = AppContext.BaseDirectory, port = FreePort() + "", url = "http://127.0.0.1:" + port;
        while (!File.Exists(root + "/Game.sln")) root = Path.GetDirectoryName(root);
        var server = Process.Start(new ProcessStartInfo("dotnet", root + "/stubs/TimeServer/bin/Debug/net10.0/TimeServer.dll " + port) { RedirectStandardOutput = true });
        // The server's first output line is taken as its ready signal; the finally block clears
        // the redirect and stops the process even when the test fails.
        try { server.StandardOutput.ReadLine(); Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", url); test(url); }
        finally { Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null); server.Kill(); server.WaitForExit(); }
    }

    static int FreePort()
    {
        // Binding port 0 lets the system pick a free port, which is released again for the caller
        // to use.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // 0.1 s frames with real pauses (requests run on the wall clock) until done (at most 30 s) or for max s.
    static void Until(Func<bool> done, float max = 0)
    {
        // Each pass sleeps 5 ms of real time and runs 0.1 s of game time; passing 30 s fails the
        // test, and max 0 means no limit below that.
        for (float t = 0; !done() && (max == 0 || t < max); t += 0.1f, Thread.Sleep(5), Wait(0.1f)) Assert.True(t < 30);
    }

    static void Idle(float seconds) => Host.Run(seconds, 0.5f);   // half-second frames

    static void Restart(params (string key, object value)[] prefs)
    {
        Host.Quit();
        // The static TimerCreater.IsHaveUsed flag is cleared by hand before the program starts
        // again.
        Host.Reset();
        foreach (var (key, value) in prefs) Host.Prefs[key] = value;
        TimerCreater.IsHaveUsed = false;
        Program.Start();
    }

    /// <summary>
    /// A local time that many seconds ago, in DateTime.ToBinary form as text.
    /// </summary>
    static string Ago(double seconds) => DateTime.Now.AddSeconds(-seconds).ToBinary().ToString();
    /// <summary>
    /// An empty slot gives null.
    /// </summary>
    static string Slot(int i) => Plantform.Instance.plantforms_go[i]?.name;
    static bool On(string button) => Find(button).GetComponent<UnityEngine.UI.Button>().interactable;
    static int Packages() => UnityEngine.Object.FindObjectsOfType<FortPackage>().Length;

    // Whether that command toasts "Ad not ready" (after a video just watched when noVideo).
    static bool NoAd(string command, bool noVideo = false)
    {
        if (noVideo) Do("call TTADManager.AutoShowReward", "wait 0.1");
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        // Console.Out is restored in finally, even if the command throws.
        try { Do(command); } finally { Console.SetOut(old); }
        return text.ToString().Contains("[toast] Ad not ready, try again later");
    }
}
