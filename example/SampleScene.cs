// SampleScene, part 1: camera, canvases, core managers, slots and shooting platforms, forts, bricks, shop, league,
// tutorial overlay and packages. Part 2 (SamplePopups.cs) adds the popups and side features and links them here.
// World (y up, units): top bar 5.3..6.67, bricks from 2.0 up (new rows at 5.5), alarm line -0.2, bottom line -1.05,
// shooting platforms -2.2, parking slots -3.6 and -4.9, bottom buttons -6.1. Canvases sit at z 90 (camera plane
// distance 100) with scale 0.01 so UI pixel (x, y) = world (x/100, y/100).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static partial class SampleScene
{
    internal static RectTransform Canvas, CanvasTop;
    internal static Camera MainCamera;
    internal static Transform BallParent;
    internal static Plantform Plantform;
    internal static ShootShop ShootShop;
    internal static League League;
    internal static Progress Progress;
    internal static BrickGenerate BrickGenerate;
    internal static Gold Gold;
    internal static Diamond Diamond;
    internal static FlyDiamond FlyDiamond;
    internal static GuideManager GuideManager;
    internal static PackageManager PackageManager;

    static readonly string[] Leagues = new[] { "bronze", "silver", "gold", "platinum", "diamond" }
        .SelectMany(t => Enumerable.Range(1, 4).Select(n => t + (5 - n)))
        .Concat(new[] { "master", "grandmaster", "eternal", "immortal", "infinite" }.SelectMany(t => Enumerable.Range(1, 5).Select(n => t + (6 - n))))
        .Append("challenger").ToArray();

    static readonly string[] Bricks = { "brickSquare", "brickCircle", "brickStar", "brickBoss", "brickTriangle", "brickPolygon", "brickHexagonui" };

    public static void Build()
    {
        // Camera, event system, canvases
        MainCamera = B.Obj<Camera>("Main Camera");
        MainCamera.tag = "MainCamera";
        MainCamera.orthographicSize = 6.67f;
        MainCamera.transform.position = new Vector3(0, 0, -10);
        var adapt = MainCamera.gameObject.AddComponent<GameAdaptation>();
        MainCamera.gameObject.AddComponent<GameAdaptation1>().uis = new Transform[0];
        MainCamera.gameObject.AddComponent<CameraAdjust>();   // starts last: its viewport is the one kept
        MainCamera.gameObject.AddComponent<FPS>();
        B.Obj<EventSystem>("EventSystem");
        Canvas = B.Canvas("Canvas");
        CanvasTop = B.Canvas("CanvasTop");
        BallParent = B.Obj("BallParent").transform;
        Physics2D.IgnoreLayerCollision(8, 8);   // balls (layer 8) pass through each other and the forts (layer 9)
        Physics2D.IgnoreLayerCollision(8, 9);

        // Aiming area (first on the canvas, so every other element lies over it)
        var aimArea = B.Img("aimArea", Canvas, 0, 207.5f, 750, 645).gameObject.AddComponent<TargetingSelf>();
        aimArea.aim = Host.Prefab("aim");
        B.Sprite(aimArea.aim);
        aimArea.down = B.UI("down", aimArea.transform, 0, -322.5f, 0, 0);
        aimArea.up = B.UI("up", aimArea.transform, 0, 322.5f, 0, 0);

        // Core managers
        B.Obj<TTADManager>("TTADManager");
        var cloneTemp = Host.Prefab("CloneTemp");
        cloneTemp.AddComponent<Timer>();
        B.Obj<TimerCreater>("TimerCreater").CloneTemp = cloneTemp;
        var ps = B.Obj<PSManager>("PSManager");
        ps.DestroyPS = Particle("DestroyPS");
        ps.LevelUp = Particle("LevelUp");
        ps.LevelPass = Particle("LevelPass");
        var audio = B.Obj<AudioManager>("AudioManager");
        audio.audioSource = Host.Prefab("audioSource");
        audio.audioSource.AddComponent<AudioSource>();
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(audio, B.Sound(f.Name));

        // Ball and the 50 fort prefabs (RealTank turret with its muzzles)
        var ball = Host.Prefab("ball");
        ball.layer = 8;
        ball.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        B.Sprite(ball);
        ball.AddComponent<Rigidbody2D>();
        ball.AddComponent<CircleCollider2D>();
        ball.AddComponent<Ball>();
        ball.AddComponent<BallAtk>();
        ball.AddComponent<TrailRenderer>().enabled = false;
        var forts = new Transform[50];
        for (int i = 1; i <= 50; i++)
        {
            var fort = Host.Prefab("fort" + i);
            fort.layer = 9;
            B.Sprite(fort);
            fort.AddComponent<CircleCollider2D>();
            fort.AddComponent<TankMerge>();
            fort.AddComponent<TankController>();
            var tank = B.Obj<ShootBall>("RealTank", fort.transform);
            B.Sprite(tank.gameObject, "tank" + i);
            tank.ball = ball;
            tank.fortLv = i;
            tank.shootAtack = Mathf.Pow(2.3f, i - 1);
            tank.shootRate = 0.5f;
            B.Obj("generatePos", tank.transform, 0, 0.5f);
            B.Obj("generatePos2", tank.transform, 0.15f, 0.5f);
            forts[i - 1] = fort.transform;
        }

        // Parking slots 0-9 and shooting platforms 14, 10, 11, 12, 13 (left to right): UI cells tagged plantform for TankMerge
        Plantform = B.UI("plantforms", Canvas, 0, 0, 0, 0).gameObject.AddComponent<Plantform>();
        Plantform.forts = forts;
        Plantform.plantforms = new Transform[15];
        for (int i = 0; i < 15; i++)
        {
            var cell = i < 10 ? B.Img("plantform" + i, Plantform.transform, -280 + 140 * (i % 5), i < 5 ? -360 : -490, 130, 130)
                              : B.Img("plantform" + i, Plantform.transform, new[] { -1.5f, 0, 1.5f, 3, -3 }[i - 10] * 100, -220, 150, 150);
            cell.tag = "plantform";
            Plantform.plantforms[i] = cell.transform;
            if (i >= 13) cell.transform.localEulerAngles = new Vector3(0, 0, i == 13 ? 45 : 315);   // the outer two lean inward
            if (i >= 10) Deco("light", cell.transform, 0, 0, 150, 150).gameObject.AddComponent<FortLight>();
        }
        B.Obj<FortGenerate>("FortGenerate");
        B.Img("trashcan", Canvas, -310, -610, 110, 90);

        // Shop: prices and rows (ShopManager), window and main buy button (ShootShop); part 2 adds the tabs (ShopChange)
        var row = Host.Prefab("row");
        var rowBuy = row.AddComponent<FortPurchase>();
        B.Img("fort", row.transform, -230, 0, 100, 100);
        B.Txt("price", B.Btn("button", row.transform, 180, 0, rowBuy.OnPurchaseBtn).transform, 0, 0);
        B.Txt("price", B.Btn("star", row.transform, 180, 0, rowBuy.OnStarBtn).transform, 0, 0);
        B.Btn("free", row.transform, 0, 0, rowBuy.OnFreeBtn);
        B.Img("lock", row.transform, 180, 0, 160, 70);
        var shop = B.Hidden(B.Img("shop", CanvasTop, 0, 0, 700, 1150).gameObject);
        var shopManager = B.Obj<ShopManager>("ShopManager");
        shopManager.rowPrefab = row;
        shopManager.content = B.UI("content", shop.transform, 0, -50, 660, 1000);
        ShootShop = B.Obj<ShootShop>("ShootShop");
        ShootShop.shop = shop;
        B.Btn("back", shop.transform, 300, 540, ShootShop.OnShopBackBtn, 80, 80);
        ShootShop.buyBtn = B.UI("buy", Canvas, 0, -610, 220, 90).gameObject.AddComponent<FortPurchase>();
        var buyButton = B.Btn("button", ShootShop.buyBtn.transform, 0, 0, ShootShop.buyBtn.OnPurchaseBtn, 220, 90);
        B.Txt("price", buyButton.transform, 0, -20, "", 200, 40);
        Tap(buyButton);
        Tap(B.Btn("shopBtn", Canvas, -170, -610, ShootShop.OnShopBtn, 110, 90));

        // Top bar: gold, stars, league badge and name, league progress
        Gold = B.UI("gold", Canvas, -250, 610, 220, 60).gameObject.AddComponent<Gold>();
        Gold.gold = B.Txt("Text", Gold.transform, 0, 0, "", 220, 60);
        Diamond = B.UI("stars", Canvas, 260, 610, 160, 60).gameObject.AddComponent<Diamond>();
        Diamond.diamond = B.Txt("Text", Diamond.transform, 20, 0, "", 120, 60);
        var leagueBar = B.UI("league", Canvas, 0, 590, 300, 120);
        League = B.Obj<League>("League");   // a root made after ShopManager, so it wakes after it
        League.leagues = Leagues.Select(n => { var p = Host.Prefab(n); p.AddComponent<Image>().sprite = B.Art(n); return p; }).ToArray();
        League.leagueParent = B.UI("badge", leagueBar, -110, 0, 90, 90);
        League.leagueName = B.Txt("leagueName", leagueBar, 50, 25, "", 200, 40);
        League.newLeague = B.UI("newLeague", Canvas, 0, 150, 200, 200);
        adapt.uis = new Transform[] { Gold.transform, Diamond.transform, leagueBar };

        // Bricks: seven prefabs tagged Brick with a health label, the moving parent, spawn and top marks
        var shadow = Host.Prefab("brickShadow");
        B.Sprite(shadow);
        BrickGenerate = B.Obj<BrickGenerate>("BrickGenerate");
        BrickGenerate.parent = B.Obj("BrickParent").transform;
        BrickGenerate.brickInitPos = B.Obj("brickInitPos", null, -2.45f, 2.0f).transform;
        BrickGenerate.TopPos = B.Obj("TopPos", null, 0, 5.2f).transform;
        BrickGenerate.bricks = Bricks.Select(n =>
        {
            var p = Host.Prefab(n);
            p.tag = "Brick";
            B.Sprite(p);
            if (n == "brickCircle") p.AddComponent<CircleCollider2D>().radius = 0.3f;
            else p.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
            p.AddComponent<Brick>().brickShadow = shadow;
            B.Obj<TextMesh>("health", p.transform);
            return p;
        }).ToArray();

        // Walls the balls bounce off; alarm line (with the warning) and bottom line: triggers on resting bodies
        foreach (var (name, x, y, w, h) in new[] { ("wallLeft", -3.85f, 0f, 0.2f, 14f), ("wallRight", 3.85f, 0f, 0.2f, 14f), ("wallTop", 0f, 5.7f, 8f, 0.2f) })
            B.Obj<BoxCollider2D>(name, null, x, y).size = new Vector2(w, h);
        var down = B.Obj<BoxCollider2D>("Down", null, 0, -2.75f);
        down.size = new Vector2(8, 0.2f);
        down.tag = "Down";
        var alarm = B.Obj<Alarm>("Alarm");
        alarm.alarm = B.Hidden(Deco("alarm", Canvas, 0, 0, 750, 1334).gameObject);
        var alarmLine = Line("alarmLine", -0.2f);
        alarmLine.AddComponent<AlarmTrigger>();
        alarmLine.AddComponent<BrickMesh>();
        Line("bottomLine", -1.05f).AddComponent<DestroyTriiger>();

        // League progress (Progress) and the next-league button
        Progress = B.UI("progress", leagueBar, 60, -25, 300, 30).gameObject.AddComponent<Progress>();
        Progress.slider = B.UI<Slider>("slider", Progress.transform, 0, 0, 300, 30);
        Progress.ballParent = BallParent;
        Progress.nextLeague = B.Hidden(B.Btn("nextLeague", Canvas, 285, 530, Progress.OnNextLeagueBtn, 150, 60).gameObject);

        // Coins and stars flying to the counters
        FlyDiamond = B.UI("FlyDiamond", CanvasTop, 0, 0, 0, 0).gameObject.AddComponent<FlyDiamond>();
        FlyDiamond.flyGold = Host.Prefab("flyGold").transform;
        Deco("coin", FlyDiamond.flyGold, 0, 0, 50, 50);
        Deco("shine", FlyDiamond.flyGold, 0, 0, 70, 70);
        FlyDiamond.flyStar = Host.Prefab("flyStar").transform;
        FlyDiamond.flyStar.gameObject.AddComponent<Image>().sprite = B.Art("flyStar");
        FlyDiamond.targetPos = Gold.transform;
        FlyDiamond.StarPos = Diamond.transform;

        // Fort packages (job 12): small box, big box and the big box's popup
        PackageManager = B.Obj<PackageManager>("PackageManager");
        var box = Host.Prefab("fortPackage");
        box.AddComponent<Button>().onClick.AddListener(box.AddComponent<FortPackage>().OnClick);
        B.Img("box", box.transform, 0, 0, 120, 120);
        PackageManager.fortPackage = box;
        PackageManager.fortPackage_big = Host.Prefab("fortPackage_big");
        PackageManager.fortPackage_big.AddComponent<Button>();
        B.Img("box", PackageManager.fortPackage_big.transform, 0, 0, 130, 130);
        PackageManager.popMask = B.Hidden(B.Img("packageMask", CanvasTop, 0, 0, 750, 1334).gameObject);
        PackageManager.bigPop = B.Img("packagePop", PackageManager.popMask.transform, 0, 0, 600, 500).gameObject;
        PackageManager.adBtn = B.Btn("ad", PackageManager.bigPop.transform, 0, -150, PackageManager.OnSureBtn);
        B.Btn("close", PackageManager.bigPop.transform, 260, 210, PackageManager.OnCloseBtn, 70, 70);

        // Tutorial: overlay with its highlight (Guide), the rectangles it points at and the fingers (GuideManager)
        var guide = B.Hidden(Deco("guide", Canvas, 0, 0, 750, 1334).gameObject);
        guide.AddComponent<Guide>().highlight = (RectTransform)Deco("highlight", guide.transform).transform;
        Progress.guide = guide;
        GuideManager = B.Obj<GuideManager>("GuideManager");
        GuideManager.buyRect = B.UI("buyRect", ShootShop.buyBtn.transform, 0, 0, 220, 90);
        GuideManager.mergeRect = B.UI("mergeRect", Plantform.plantforms[0], 0, 0, 270, 140);
        GuideManager.dragRect = B.UI("dragRect", Plantform.plantforms[0], 0, 0, 300, 300);
        GuideManager.aimRect = B.UI("aimRect", aimArea.transform, 0, 0, 750, 645);
        GuideManager.powerRect = B.UI("powerRect", Progress.nextLeague.transform, 0, 0, 150, 60);
        GuideManager.buyFinger = Finger("buyFinger", guide.transform, 0, -610);
        GuideManager.mergeFinger = Finger("mergeFinger", guide.transform, -280, -360, 140, 0);
        GuideManager.dragFinger = Finger("dragFinger", guide.transform, -280, -360, 130, 140);
        GuideManager.aimFinger = Finger("aimFinger", guide.transform, -150, 200, 300, 0);
        GuideManager.powerFinger = Finger("powerFinger", guide.transform, 285, 530);
        // Targets on part 2's buttons (part 2 places them)
        GuideManager.beatRect = B.UI("beatRect", guide.transform);
        GuideManager.autoMergeRect = B.UI("autoMergeRect", guide.transform);
        GuideManager.challengeRect = B.UI("challengeRect", guide.transform);
        GuideManager.powerTwoRect = B.UI("powerTwoRect", guide.transform);
        GuideManager.downgradeRect = B.UI("downgradeRect", guide.transform);
        GuideManager.beatFinger = Finger("beatFinger", guide.transform, 0, 0);
        GuideManager.autoMergeFinger = Finger("autoMergeFinger", guide.transform, 0, 0);
        GuideManager.challengeFinger = Finger("challengeFinger", guide.transform, 0, 0);
        GuideManager.powerTwoFinger = Finger("powerTwoFinger", guide.transform, 0, 0);

        BuildPopups();

        // Set by part 2 (BuildPopups): League.rankPop; Progress.suggestPop, downButton, upButton, upgradePop,
        // downgradePop, downgradeTip, downgradeGuide, bossTip, passAnima, settlePop; FlyDiamond.piggyPos;
        // Diamond.starGift, starGiftBG; BrickGenerate.goldDown; the tutorial's beat, autoMerge, challenge, powerTwo
        // and downgrade rects and fingers on its buttons; PopManager, TipPop, FortLevelUp, LevelMode; ShopChange.
        // The guide overlay stays the last child of Canvas.
        guide.transform.SetAsLastSibling();
    }

    // A picture that does not catch the pointer.
    static Image Deco(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100) =>
        B.With(B.Img(name, parent, x, y, w, h), i => i.raycastTarget = false);

    static GameObject Particle(string name)
    {
        var p = Host.Prefab(name);
        p.AddComponent<ParticleSystem>().duration = 1;
        p.AddComponent<CFX_AutoDestructShuriken>();
        return p;
    }

    // A horizontal trigger line across the play area, on a resting body so that bricks entering it are seen.
    static GameObject Line(string name, float y)
    {
        var line = B.Obj(name, null, 0, y);
        line.AddComponent<Rigidbody2D>();
        var box = line.AddComponent<BoxCollider2D>();
        box.size = new Vector2(7.5f, 0.1f);
        box.isTrigger = true;
        return line;
    }

    // A tutorial finger (hidden) whose hand loops from start to (dx, dy) px further.
    static GameObject Finger(string name, Transform parent, float x, float y, float dx = 40, float dy = -60)
    {
        var root = B.Hidden(B.UI(name, parent, x, y, 0, 0).gameObject);
        var hand = Deco("hand", root.transform, 0, 0, 80, 80).gameObject.AddComponent<BuyFinger>();
        hand.start = B.UI("start", root.transform, 0, 0, 0, 0);
        hand.end = B.UI("end", root.transform, dx, dy, 0, 0);
        return root;
    }

    // Button feedback: click sound, vibration, bounce.
    static void Tap(Button b)
    {
        b.gameObject.AddComponent<AudioClick>();
        b.gameObject.AddComponent<TapticUI>();
        b.gameObject.AddComponent<ScaleUI>();
    }
}
