// The main scene, part 2: PopManager and the popups, boosts, daily rewards, side menu, settings, cheat panel,
// level mode, tips and effects, linked into part 1's managers. UI in canvas pixels; popups centred.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using B = Build;

public static partial class SampleScene
{
    static void BuildPopups()
    {
        // Buttons, tips and the UFO go under c. Popups, banners and full-screen effects are built
        // under top.
        Transform c = Canvas, top = CanvasTop;

        // PopManager: the merge and sell popups TankMerge instantiates
        var popManager = B.Obj<PopManager>("PopManager");
        // PopPrefab first adds the dimming bg as child 0, so everything built below sits after it
        // in the hierarchy.
        var mp = PopPrefab("MergePop").AddComponent<MergePop>();
        var t = mp.transform;
        B.Txt("Text", t, 0, 450, "UNLOCKED!", 400);
        B.Img("light", t, 0, 250, 400, 400).gameObject.AddComponent<FortLight>();
        B.Obj("Mid", t, 0, 250);
        mp.LeftImage = B.Img("left", t, -150, 250, 150, 150);
        mp.LeftImage.gameObject.AddComponent<MergePunch>();
        mp.RightImage = B.Img("right", t, 150, 250, 150, 150);
        mp.RightImage.gameObject.AddComponent<MergePunch>();
        mp.FortImage = B.Obj("FortImage", t, 0, 250);
        // The fort sprite starts at zero scale, like every element passed through Shrunk, and
        // stays invisible until scaled.
        B.Sprite(mp.FortImage).transform.localScale = Vector3.zero;
        mp.LevelPassPs = Effect2("LevelPassPs", t, 0, 250);
        mp.LevelUpPs = Effect2("LevelUpPs", t, 0, 250);
        mp.mergeName = Shrunk(B.Txt("name", t, 0, 60, "", 400, 60)).transform;
        mp.rate = Shrunk(B.UI<Slider>("rate", t, 40, -20, 400, 40)).transform;
        B.Txt("Text", mp.rate, -280, 0, "RATE", 140);
        mp.atk = Shrunk(B.UI<Slider>("atk", t, 40, -90, 400, 40)).transform;
        B.Txt("Text", mp.atk, -280, 0, "ATK", 140);
        // close is an empty container at zero scale. Scaling it scales both buttons it holds,
        // double and back, together.
        mp.close = Shrunk(B.UI("close", t, 0, -300, 600, 100));
        mp.adBtn = Tap("double", mp.close, -130, 0, mp.OnAdBtn);
        mp.starNumber = B.Txt("star", mp.adBtn.transform, 0, 0, "", 140);
        mp.generateStarPos = mp.adBtn.transform;
        // With a null click, Btn adds no listener, so this button only gets the feedback that
        // Tap(b) attaches.
        mp.backBtn = B.Hidden(Tap("back", mp.close, 130, 0, null).gameObject);
        popManager.MergePop = mp.gameObject;

        var trash = PopPrefab("TrashPop").AddComponent<TrashPop>();
        // The shrunk window, not the prefab root, becomes trashPop; the dim background outside it
        // keeps full scale.
        var tw = Shrunk(B.Img("pop", trash.transform, 0, 0, 560, 500));
        trash.trashPop = tw.gameObject;
        B.Txt("Text", tw.transform, 0, 180, "Destroy the fort?", 400);
        trash.fort = B.Img("fort", tw.transform, 0, 60, 150, 150);
        trash.gold = B.Txt("gold", tw.transform, 0, -60, "", 300);
        // Both answers get no click listener here, so whatever they do must be wired by TrashPop
        // itself.
        trash.confirm = Tap("yes", tw.transform, -130, -170, null);
        trash.cancle = Tap("no", tw.transform, 130, -170, null);
        popManager.TrashcanPop = trash.gameObject;

        // RankPop: the new-league reward League instantiates
        var rank = PopPrefab("RankPop").AddComponent<RankPop>();
        t = rank.transform;
        rank.rankName = B.Txt("league", t, 0, 380, "", 300);
        rank.curRankParent = B.UI("cur", t, -200, 220, 150, 150);
        rank.toTrans = B.Img("to", t, 0, 220, 80, 60).transform;
        rank.nextRankParent = B.UI("next", t, 200, 220, 150, 150);
        rank.awardTrans = B.UI("award", t, 0, 20, 500, 150);
        // The attack and sale award images share the spot (-120, 0) inside awardTrans.
        rank.atkAward = B.Img("atk", rank.awardTrans, -120, 0, 100, 100).gameObject;
        rank.saleAward = B.Img("sale", rank.awardTrans, -120, 0, 100, 100).gameObject;
        rank.awardText = B.Txt("Text", rank.awardTrans, 60, 0, "", 200);
        // The claim button's transform also serves as generateStarPos and as the parent of the
        // star price text.
        rank.claimTrans = Tap("yes", t, -140, -300, rank.OnClaimBtn).transform;
        rank.starText = B.Txt("star", rank.claimTrans, 0, 0, "", 140);
        rank.adBtn = Tap("double", t, 140, -300, rank.OnAdBtn);
        rank.adTrans = rank.adBtn.transform;
        rank.generateStarPos = rank.claimTrans;
        rank.LevelPassPs = Effect2("LevelPassPs", t, 0, 220);
        rank.LevelUpPs = Effect2("LevelUpPs", t, 0, 220);
        League.rankPop = rank.gameObject;

        // SuggestPop: current and needed attack, league up and down, with the ask-first popups and the downgrade hint
        var suggest = B.Hidden(Dim("SuggestPop", top)).AddComponent<SuggestPop>();
        var sw = B.Img("window", suggest.transform, 0, 0, 640, 860).transform;
        suggest.GO = sw;
        B.Txt("Text", sw, 0, 370, "NEXT LEAGUE", 400);
        B.Txt("curLabel", sw, -120, 260, "Current Atk");
        suggest.curPower = B.Txt("cur", sw, 120, 260);
        B.Txt("nextLabel", sw, -120, 190, "Recommend Atk");
        suggest.nextPower = B.Txt("next", sw, 120, 190);
        suggest.atkText = B.Txt("atk", sw, -120, 100);
        suggest.saleText = B.Txt("sale", sw, 120, 100);
        // The four markers give two layouts for the bottom row. The down button starts at
        // suggestPos1 (-130) and the up button at surePos2 (130).
        suggest.suggestPos1 = B.Obj("suggestPos1", sw, -130, -250).transform;
        suggest.suggestPos2 = B.Obj("suggestPos2", sw, 0, -250).transform;
        suggest.surePos1 = B.Obj("surePos1", sw, 0, -250).transform;
        suggest.surePos2 = B.Obj("surePos2", sw, 130, -250).transform;
        var up = Tap("yes", sw, 130, -250, Progress.OnSureBtn);
        suggest.sureBtn = up.gameObject;
        var down = B.Obj("down", sw, -130, -250).transform;
        suggest.downGo = down.gameObject;
        var downBtn = Tap("no", down, 0, 0, Progress.OnDowngradeBtn);
        suggest.downBtn = downBtn.gameObject;
        // The hint and its start marker share (40, -60) inside down; end (10, -20) lies nearer the
        // no button's centre.
        var hint = B.Img("downgradeTip", down, 40, -60, 60, 60);
        hint.raycastTarget = false;
        var downgradeTip = hint.gameObject.AddComponent<DowngradeTip>();
        downgradeTip.start = B.Obj("start", down, 40, -60).transform;
        downgradeTip.end = B.Obj("end", down, 10, -20).transform;
        Tap("back", sw, 270, 380, suggest.OnBackBtn, 70, 70);
        Progress.suggestPop = suggest.gameObject;
        Progress.upButton = up;
        Progress.downButton = downBtn;
        Progress.downgradeTip = B.Hidden(hint.gameObject);
        // This hidden guide button covers the same spot as the no button but calls the guide
        // variant of the downgrade handler.
        Progress.downgradeGuide = B.Hidden(Tap("downgradeGuide", down, 0, 0, Progress.OnDowngradeBtn_Guide).gameObject);
        // Both question popups are children of the suggest popup and start hidden, each wired to
        // that popup's yes and no handlers.
        Progress.upgradePop = Ask("upgradePop", suggest.transform, "Insufficient ATK! Whether to continue to upgrade?", suggest.OnUpgradeSureBtn, suggest.OnUpgradeCancleBtn);
        Progress.downgradePop = Ask("downgradePop", suggest.transform, "Enough Atk. Continue to lower the level?", suggest.OnDowngradeSureBtn, suggest.OnDowngradeCancleBtn);

        // FortLevelUp: a fort two levels higher for an ad
        var levelUp = B.Obj<FortLevelUp>("FortLevelUp", top);
        // The window sits inside a hidden dimming popup under levelUp. lw.parent is that popup,
        // which becomes fortLevelUpPop on the next line.
        var lw = B.Img("window", B.Hidden(Dim("fortLevelUpPop", levelUp.transform)).transform, 0, 0, 600, 600).transform;
        levelUp.fortLevelUpPop = lw.parent.gameObject;
        B.Img("light", lw, 0, 80, 400, 300).gameObject.AddComponent<FortLight>();
        levelUp.curFort = B.Img("cur", lw, -150, 80, 150, 150);
        B.Img("to", lw, 0, 80, 80, 60);
        levelUp.nextFort = B.Img("next", lw, 150, 80, 150, 150);
        levelUp.adBtn = Tap("double", lw, -130, -180, () => levelUp.OnAdBtn(0)); // an int argument: no method group fits
        Tap("no", lw, 130, -180, levelUp.ClosePop);

        // Effects: the x5 and speed-up banners (ObjectManager), the gold rain of the x5 buff, boss tip, pass animation, settle
        var effects = B.Obj<ObjectManager>("ObjectManager");
        effects.fiveAnima = Banner("5XAmia", top, "EariningsX5");
        // The particle object is a child of the x5 banner, so it is shown and hidden together with
        // the banner.
        B.Sprite(B.Obj("ps", effects.fiveAnima.transform)).gameObject.AddComponent<FivePs>();
        effects.speedAnima = Banner("SpeedAmia", top, "Speed Up x2");
        // y 720 is above the canvas's top edge at 667, so the spawn point sits just off-screen.
        var goldDown = B.Hidden(B.UI("goldDown", top, 0, 720, 0, 0).gameObject).AddComponent<GoldDown>();
        // The coin prefab gets no dimming background, and its image ignores the pointer.
        goldDown.gold = PopPrefab("goldCoin", false);
        B.Img("coin", goldDown.gold.transform, 0, 0, 60, 60).raycastTarget = false;
        BrickGenerate.goldDown = goldDown.gameObject;
        // The boss tip is built under c, not top, at canvas y 300.
        var bossTip = B.Txt("bossTip", c, 0, 300, "BOSS", 300, 80);
        bossTip.gameObject.AddComponent<BossTip>();
        Progress.bossTip = B.Hidden(bossTip.gameObject);
        var pass = B.Img("passAnima", top, 0, 0, 750, 1334);
        pass.color = Color.clear;
        pass.raycastTarget = false;
        var passAnima = pass.gameObject.AddComponent<PassAnima>();
        passAnima.image = pass;
        // blackUp spans y 667.5 to 1112.5 and blackDown spans -1557 to -667. Each starts just
        // beyond one screen edge.
        passAnima.blackUp = B.Img("blackUp", pass.transform, 0, 890, 750, 445).transform;
        passAnima.blackDown = B.Img("blackDown", pass.transform, 0, -1112, 750, 890).transform;
        Progress.passAnima = B.Hidden(pass.gameObject);
        Progress.settlePop = B.Hidden(B.Obj("SettlePop", top));
        Progress.settlePop.AddComponent<SettlePop>();
        // Plantform.forts must already hold the forts, so this loop depends on them being built
        // first. Each fort is linked to its own TankMerge.
        foreach (Transform fort in Plantform.forts)
            fort.gameObject.AddComponent<FortReset>().tankMerge = fort.GetComponent<TankMerge>();

        // UFO: flies its path after 50 s; a tap opens the EventPop with one of its two offers
        var eventPop = B.Hidden(Dim("EventPop", top)).AddComponent<EventPop>();
        t = eventPop.transform;
        B.Txt("Text", t, 0, 420, "UFO BONUS!", 400);
        B.Img("ufo", t, 0, 300, 200, 140).gameObject.AddComponent<PopUfo>();
        // Offer returns the panel hidden at zero scale and writes the buttons and price text
        // straight into the EventPop fields through out arguments.
        eventPop.package = Offer("package", t, "Fortx4", eventPop.OnAdBtn_Package, eventPop.OnStarBtn_Package, out eventPop.adbtn_package, out eventPop.starbtn_package, out eventPop.starText1);
        eventPop.earnings = Offer("earnings", t, "EarningsX5 In 60s", eventPop.OnAdBtn_Earning, eventPop.OnStarBtn_Earning, out eventPop.adbtn_earnings, out eventPop.starbtn_earnings, out eventPop.starText2);
        eventPop.back = Shrunk(Tap("no", t, 0, -330, eventPop.OnBackBtn)).transform;
        // The path markers lie in canvas pixels. initPos at x -500 is beyond the left edge at
        // -375, so the UFO starts out of view.
        var ufoPath = B.UI("ufoPath", c, 0, 0, 0, 0);
        var ufo = B.Btn("UFO", c, -500, 450, null, 120, 80).gameObject.AddComponent<Eventt>();
        B.Obj("ps", ufo.transform).AddComponent<EventPS>();
        ufo.eventPop = eventPop.gameObject;
        ufo.initPos = B.Obj("initPos", ufoPath, -500, 450).transform;
        // The outward path runs left to right, dipping to y 380 at the centre. path2Pos returns
        // right to left, rising to y 520.
        ufo.pathPos = new[] { B.Obj("path1", ufoPath, -250, 450).transform, B.Obj("path2", ufoPath, 0, 380).transform, B.Obj("path3", ufoPath, 250, 450).transform };
        ufo.path2Pos = new[] { B.Obj("back1", ufoPath, 250, 450).transform, B.Obj("back2", ufoPath, 0, 520).transform, B.Obj("back3", ufoPath, -250, 450).transform };

        // Auto merge
        var autoMerge = B.Obj<AutoMergePop>("AutoMerge");
        var amBtn = Tap("autoMergeBtn", c, 170, -610, autoMerge.OnOpenBtn, 110, 90);
        var cd = B.Img("cd", amBtn.transform, 0, -25, 100, 34);
        cd.raycastTarget = false;
        // The countdown strip under the auto-merge button starts hidden and ignores the pointer.
        autoMerge.cdGo = B.Hidden(cd.gameObject);
        autoMerge.cdText = B.Txt("Text", cd.transform, 0, 0, "", 100, 34);
        var amPop = B.Hidden(Dim("autoMergePop", top));
        autoMerge.autoMergePop = amPop;
        autoMerge.popTrans = B.Img("window", amPop.transform, 0, 0, 600, 500).transform;
        B.Txt("Text", autoMerge.popTrans, 0, 170, "Auto Merge", 400);
        autoMerge.adBtn = Tap("double", autoMerge.popTrans, -130, -150, autoMerge.OnAdBtn);
        autoMerge.starBtn = Tap("star", autoMerge.popTrans, 130, -150, autoMerge.OnStarBtn);
        autoMerge.starText = B.Txt("price", autoMerge.starBtn.transform, 0, 0, "", 140);
        Tap("no", autoMerge.popTrans, 250, 200, autoMerge.OnCloseBtn, 70, 70);

        // Speed-up
        var speed = B.Hidden(Dim("SpeedUpPop", top)).AddComponent<SpeedUpPop>();
        t = speed.transform;
        speed._image = Shrunk(B.Img("Image", t, 0, 250, 200, 200)).transform;
        speed._content = Shrunk(B.Txt("Text", t, 0, 120, "Speed Up x2", 400)).transform;
        speed._timeBar = Shrunk(B.Img("timeBar", t, 0, 30, 500, 40)).transform;
        speed.timeBarFill = B.Img("fill", speed._timeBar, 0, 0, 500, 40).transform;
        // An x scale of 0 leaves the fill empty, so the time bar starts at zero length.
        speed.timeBarFill.localScale = new Vector3(0, 1, 1);
        speed.remaining = B.Txt("time", speed._timeBar, 0, 0, "00:00");
        speed.adbtn = Shrunk(Tap("double", t, -130, -100, speed.OnAdBtn));
        speed._adbtn = speed.adbtn.transform;
        speed.starbtn = Shrunk(Tap("star", t, 130, -100, speed.OnStarBtn));
        speed._starbtn = speed.starbtn.transform;
        speed.starText = B.Txt("price", speed._starbtn, 0, 0, "", 140);
        speed._back = Shrunk(Tap("no", t, 0, -220, speed.OnBackBtn)).transform;
        // The speed popup reuses the same banner object that the ObjectManager holds.
        speed.speedUpAnima = effects.speedAnima;
        // Opener makes this button show the speed popup directly, with no script method involved.
        var speedBtn = Opener("speedUpBtn", c, 310, -610, speed.gameObject);

        // Lucky wheel
        var wheel = B.Obj<TurnTable>("TurnTable");
        var wheelPop = B.Hidden(Dim("turntablePop", top));
        wheel.turntableGO = wheelPop;
        // t is reused here and points at the wheel body for the rest of this block.
        wheel.turntable = t = B.Img("turntable", wheelPop.transform, 0, 50, 660, 1000).transform;
        B.Txt("Text", t, 0, 460, "LUCKY", 300);
        B.Img("pointer", t, 0, 420, 60, 60).raycastTarget = false;
        wheel.fg = B.Img("fg", t, 0, 150, 500, 500).transform;
        wheel.bounds = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // The six slots lie on a 170 px circle 60° apart, clockwise from the top: i = 0 at (0,
            // 170), i = 1 at about (147, 85), i = 3 at (0, -170).
            var bound = B.Img("bound" + i, wheel.fg, 170 * Mathf.Sin(i * Mathf.PI / 3), 170 * Mathf.Cos(i * Mathf.PI / 3), 150, 150);
            bound.raycastTarget = false;
            bound.gameObject.AddComponent<TurntableBound>();
            wheel.bounds[i] = B.Hidden(bound.gameObject);
        }
        wheel.generatePos = wheel.fg;
        wheel.adBtn = Tap("double", t, -130, -180, wheel.OnAdBtn);
        wheel.freeCountText = B.Txt("free", t, -130, -250, "(3/3)", 160);
        wheel.starBtn = Tap("star", t, 130, -180, wheel.OnStarBtn);
        wheel.starNum = B.Txt("price", wheel.starBtn.transform, 0, 0, "", 140);
        wheel.backBtn = Tap("no", t, 0, -380, wheel.OnBackBtn);

        // Daily check-in
        var checkIn = B.Obj<CheckIn>("CheckIn");
        var checkInPop = B.Hidden(Dim("checkInPop", top));
        checkIn.checkInPop = checkInPop;
        checkIn.content = t = B.Img("content", checkInPop.transform, 0, 0, 660, 900).transform;
        B.Txt("Text", t, 0, 400, "CHECK IN", 300);
        checkIn.tip_checkin = B.Hidden(B.Img("tip", t, 150, 400, 30, 30).gameObject);
        // Rewards for days 1 to 7, in the same order as gettedGOs.
        int[] dayStars = { 5, 7, 10, 15, 20, 30, 40 };
        checkIn.gettedGOs = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            // Days fill rows of three with column x -210, 0, 210 and row y 250, 50, -150; day 7 (i
            // = 6) lands at (-210, -150).
            var day = B.Img("day" + (i + 1), t, -210 + i % 3 * 210, 250 - i / 3 * 200, 180, 180).transform;
            B.Txt("Text", day, 0, 60, "DAY" + (i + 1), 160);
            B.Txt("star", day, 0, -50, "+" + dayStars[i], 160);
            checkIn.gettedGOs[i] = B.Hidden(B.Img("getted", day, 0, 0, 180, 180).gameObject);
        }
        checkIn.claimBtn = Tap("yes", t, -130, -330, checkIn.OnClaimBtn);
        checkIn.adBtn = Tap("double", t, 130, -330, checkIn.OnAdBtn);
        checkIn.generateStarPos = checkIn.claimBtn.transform;
        // The hidden message at y -330 is 400 px wide, overlapping the places of both the claim
        // and double buttons.
        checkIn.tomorrow = B.Hidden(B.Txt("tomorrow", t, 0, -330, "See you tomorrow", 400).gameObject);
        Tap("no", t, 290, 410, checkIn.OnCloseBtn, 70, 70);

        // Offline earnings
        var offline = B.Obj<OfflineReward>("OfflineReward");
        var offlinePop = B.Hidden(Dim("offlinePop", top)).AddComponent<OfflinePop>();
        offline.offlineGO = offlinePop.gameObject;
        t = B.Img("window", offlinePop.transform, 0, 0, 600, 700).transform;
        B.Txt("Text", t, 0, 280, "OFFLINE EARNINGS", 400);
        offline.offlineGold = B.Txt("gold", t, 0, 150, "", 300);
        offline.goldPos = offline.offlineGold.transform;
        // The offline buttons are 220 x 90, wider than Tap's 160 x 70 default, to hold a label and
        // an icon.
        var offlineAd = Tap("double", t, -150, -100, offlinePop.OnAdBtn, 220, 90);
        B.Txt("Text", offlineAd.transform, 20, 0, "GET×3", 140);
        B.Img("Image", offlineAd.transform, -80, 0, 40, 40);
        offlinePop.adBtn = offlineAd.transform;
        var offlineStar = Tap("star", t, 150, -100, offline.GetStarOfflineReward, 220, 90);
        B.Txt("Text", offlineStar.transform, -20, 15, "GET×2", 140, 40);
        B.Img("Image", offlineStar.transform, -80, -20, 40, 40);
        offlinePop.starNum = B.Txt("number", offlineStar.transform, 20, -20, "", 100, 40);
        offlinePop.starBtn = offlineStar.transform;
        Tap("yes", t, 0, -250, offline.GetOfflineReward);
        offlinePop.loading = B.Hidden(B.Img("loading", offlinePop.transform, 0, 0, 200, 200).gameObject);

        // Piggy bank
        var piggyBtn = Tap("piggy", c, -325, 390, null, 90, 90);
        var piggy = piggyBtn.gameObject.AddComponent<PiggyGold>();
        piggyBtn.onClick.AddListener(piggy.OnPiggyBtn);
        piggy.piggyPop = B.Hidden(Dim("piggyPop", top));
        piggy.scalePop = t = Shrunk(B.Img("window", piggy.piggyPop.transform, 0, 0, 600, 600)).transform;
        B.Txt("Text", t, 0, 230, "PIGGY BANK", 400);
        piggy.goldSlider = B.UI<Slider>("slider", t, 0, 80, 450, 40);
        piggy.gold = B.Txt("gold", t, 0, 20, "", 300);
        piggy.claimBtn = Tap("yes", t, -130, -180, piggy.OnClaimBtn);
        piggy.claimStar = B.Txt("star", piggy.claimBtn.transform, 0, 0, "3", 140);
        Tap("no", t, 130, -180, piggy.OnBackBtn);
        FlyDiamond.piggyPos = piggyBtn.transform;

        // Stars: the star shop page (slides in from above) and the star gift window
        var starShop = B.Img("StarShop", top, 0, 2436, 750, 1334).gameObject.AddComponent<StarShop>();
        var starGetNew = B.Obj<StarGetNew>("StarGetNew");
        starGetNew.starShop = starShop.gameObject;
        starGetNew.starText = B.Txt("star", starShop.transform, 0, 400, "0", 200);
        starGetNew.generateStarPos = starGetNew.starText.transform;
        Tap("starGiftBtn", starShop.transform, 0, 100, Diamond.OpenStarGift, 300, 120);
        Tap("no", starShop.transform, 0, -500, starShop.OnBackBtn);
        Tap("starShopBtn", c, -325, 280, starGetNew.OpenStarNew, 90, 90);
        var starGiftBG = B.Img("starGiftBG", top, 0, 0, 750, 1334);
        Diamond.starGiftBG = starGiftBG;
        var gift = B.Img("starGift", starGiftBG.transform, 0, 0, 600, 600).gameObject.AddComponent<StarGift>();
        Diamond.starGift = gift.gameObject;
        B.Txt("Text", gift.transform, 0, 230, "Surprise gift", 400);
        gift.rewardText = B.Txt("star", gift.transform, 0, 100, "+5");
        gift.persent = B.Txt("number", gift.transform, 0, 20, "0/2");
        gift.adBtn = Tap("double", gift.transform, 0, -120, gift.OnAdBtn);
        gift.adImage = B.Img("Image", gift.adBtn.transform, -50, 0, 40, 40);
        gift.generatePos = gift.adBtn.transform;
        Tap("no", gift.transform, 0, -230, Diamond.CloseStarGift);
        // The gift background is hidden only after its children are built, so the whole gift
        // starts hidden.
        B.Hidden(starGiftBG.gameObject);
        Tap("starGiftBtn", c, -325, 170, Diamond.OpenStarGift, 90, 90);

        // Shop tabs: the fort rows, and the discount and strength levels
        var shop = ShootShop.shop.transform;
        var tabs = shop.gameObject.AddComponent<ShopChange>();
        tabs.fortBtnBG = Tap("fortBtn", shop, -240, 530, tabs.OnFortBtn).GetComponent<Image>();
        tabs.otherBtnBg = Tap("otherBtn", shop, -60, 530, tabs.OnOtherBtn).GetComponent<Image>();
        // fortView is found through the one ShopManager present, so that manager must already
        // exist in the scene.
        tabs.fortView = Object.FindObjectOfType<ShopManager>().content.gameObject;
        var other = B.Hidden(B.UI("otherView", shop, 0, -50, 660, 1000).gameObject).transform;
        tabs.otherView = other.gameObject;
        tabs.downLocks = new GameObject[9]; tabs.downOwners = new GameObject[9]; tabs.downBtns = new Button[9]; tabs.downTexts = new Text[9];
        tabs.upLocks = new GameObject[9]; tabs.upOwners = new GameObject[9]; tabs.upBtns = new Button[9]; tabs.upTexts = new Text[9];
        for (int i = 0; i < 9; i++)
        {
            // Nine rows per column go from y 400 down to -400 in 100 px steps. Discount rows span
            // x -325 to -5 and strength rows 5 to 325.
            Level("discount" + (i + 1), "DISCOUNT lv." + (i + 1), other, -165, 400 - i * 100, out tabs.downBtns[i], out tabs.downTexts[i], out tabs.downLocks[i], out tabs.downOwners[i]);
            Level("strength" + (i + 1), "STRENGTHEN lv." + (i + 1), other, 165, 400 - i * 100, out tabs.upBtns[i], out tabs.upTexts[i], out tabs.upLocks[i], out tabs.upOwners[i]);
        }

        // Side menu and settings (sound, vibration, the cheat panel's three points)
        var mask = B.Img("menuMask", c, 0, 0, 750, 1334);
        mask.color = Color.clear;
        // At x -437 the 124-px menu spans -499 to -375, just past the left screen edge.
        var menu = B.Img("Menu", c, -437, 200, 124, 460).gameObject.AddComponent<Menu>();
        mask.gameObject.AddComponent<Button>().onClick.AddListener(menu.OnMenuBtn);
        menu.mask = mask;
        B.Hidden(mask.gameObject);
        var menuBtn = Tap("menuBtn", c, -325, 500, menu.OnMenuBtn, 90, 90);
        menu.menuBtnBG = B.Img("bg", menuBtn.transform, 0, 0, 90, 90);
        menu.menuBtnBG.color = Color.clear;
        menu.menuBtnBG.raycastTarget = false;
        Tap("setting", menu.transform, 0, 160, menu.OpenSetting, 100, 100);
        // Check-in uses a plain button inside its own container with ScaleUIP, not Tap, so it gets
        // none of Tap's extra feedback.
        B.Btn("checkInBtn", B.UI("checkInItem", menu.transform, 0, 50, 100, 100), 0, 0, checkIn.OnOpenBtn, 100, 100).gameObject.AddComponent<ScaleUIP>();
        checkIn.tip_main = B.Hidden(B.Img("tip", menuBtn.transform, 35, 35, 30, 30).gameObject);
        Tap("turntableBtn", menu.transform, 0, -60, wheel.OnOpenBtn, 100, 100);
        var settings = B.Hidden(Dim("settingPop", top));
        menu.settingPop = settings;
        t = B.Img("window", settings.transform, 0, 0, 600, 700).transform;
        B.Txt("Text", t, 0, 300, "SETTINGS", 300);
        var audio = Tap("audio", t, 0, 120, null, 200, 90);
        var audioMenu = audio.gameObject.AddComponent<Audio_Menu>();
        audioMenu.open = B.Art("audioOn");
        audioMenu.close = B.Art("audioOff");
        // The listener is added after Audio_Menu exists; the taptic button below follows the same
        // order.
        audio.onClick.AddListener(audioMenu.OnTapticBtn);
        var taptic = Tap("taptic", t, 0, 0, null, 200, 90);
        var tapticMenu = taptic.gameObject.AddComponent<Taptic_Menu>();
        tapticMenu.open = B.Art("tapticOn");
        tapticMenu.close = B.Art("tapticOff");
        taptic.onClick.AddListener(tapticMenu.OnTapticBtn);
        Tap("close", t, 0, -260, menu.CloseSetting);
        var cheatBtn = settings.AddComponent<CheatBtn>();
        // All four cheat buttons are clear images that still catch the pointer. point1 to point3
        // sit near the top-left, top-right and bottom-right corners of the 600 x 700 window.
        B.Btn("cheatStart", t, 0, -130, cheatBtn.StartCheat, 200, 70).GetComponent<Image>().color = Color.clear;
        B.Btn("point1", t, -260, 310, cheatBtn.OnPoint1, 60, 60).GetComponent<Image>().color = Color.clear;
        B.Btn("point2", t, 260, 310, cheatBtn.OnPoint2, 60, 60).GetComponent<Image>().color = Color.clear;
        B.Btn("point3", t, 260, -310, cheatBtn.OnPoint3, 60, 60).GetComponent<Image>().color = Color.clear;
        var cheat = B.Hidden(Dim("Cheat", top)).AddComponent<Cheat>();
        cheatBtn.cheat = cheat.gameObject;
        // Each field row pairs an InputField with an apply button; the rows sit at y 300, 180 and
        // 60.
        CheatField("star", cheat.transform, 300, cheat.GetStar);
        CheatField("league", cheat.transform, 180, cheat.ChooseLevel);
        CheatField("gold", cheat.transform, 60, cheat.GetGold);
        Tap("unlock", cheat.transform, 0, -80, cheat.UnlockShop, 240);
        Tap("reset", cheat.transform, 0, -180, cheat.ResetGame, 240);
        Tap("back", cheat.transform, 0, -280, cheat.OnBackBtn, 240);

        // Level mode: play button with its tip
        var levelMode = B.Obj<LevelMode>("LevelMode");
        var play = Tap("levelModeBtn", c, 325, 430, levelMode.OnPlayBtn, 90, 90);
        // The tip sits on the play button's top-right corner, ignores the pointer and starts
        // hidden.
        var challengeTip = B.Img("tip", play.transform, 35, 35, 40, 40);
        challengeTip.raycastTarget = false;
        challengeTip.gameObject.AddComponent<ChallengeTip>();
        levelMode.tip = B.Hidden(challengeTip.gameObject);

        // Tips: toasts, the full tip, the positioned `tip` resource
        var tipPop = B.Obj<TipPop>("TipPop");
        var full = B.Img("fullTip", top, 0, 0, 500, 100);
        full.raycastTarget = false;
        full.gameObject.AddComponent<FullTip>();
        B.Txt("Text", full.transform, 0, 0, "No More Parking Space", 480, 80);
        tipPop.fullTip = B.Hidden(full.gameObject);
        // The tip prefab has no dimming background and is registered as a resource under the name
        // tip.
        var tip = PopPrefab("tip", false);
        B.Txt("Text", tip.transform, 0, 0, "", 400, 60);
        Host.AddResource("tip", tip);

        B.Obj<FacebookManager>("FacebookManager");
        // World y -20 is far below the camera's view, which ends at y -6.67.
        var fontMesh = B.Obj("fontMesh", null, 0, -20);
        fontMesh.AddComponent<MeshFilter>();
        fontMesh.AddComponent<MeshRenderer>();
        fontMesh.AddComponent<CustomFontMeshGenerator>();

        // Tutorial targets on these buttons
        PointAt(GuideManager.beatRect, GuideManager.beatFinger, speedBtn.transform);
        PointAt(GuideManager.autoMergeRect, GuideManager.autoMergeFinger, amBtn.transform);
        PointAt(GuideManager.challengeRect, GuideManager.challengeFinger, play.transform);
        PointAt(GuideManager.powerTwoRect, GuideManager.powerTwoFinger, up.transform);
        PointAt(GuideManager.downgradeRect, null, downBtn.transform);
        B.Obj<PushManager>("PushManager");
    }

    // A popup prefab (a dimming background when dim) that scripts instantiate under a canvas.
    static GameObject PopPrefab(string name, bool dim = true)
    {
        var prefab = Host.Prefab(name);
        // The dim background is added first, so it becomes child 0 and stays behind the rest of
        // the popup.
        if (dim) Dim("bg", prefab.transform);
        return prefab;
    }

    // A full-screen dimming background; it catches the pointer.
    static GameObject Dim(string name, Transform parent) =>
        B.With(B.Img(name, parent, 0, 0, 750, 1334), i => i.color = new Color(0, 0, 0, 0.7f)).gameObject;

    // A button that clicks, vibrates and bounces.
    static Button Tap(string name, Transform parent, float x, float y, UnityAction click, float w = 160, float h = 70)
    {
        var b = B.Btn(name, parent, x, y, click, w, h);
        // Tap(b) adds the shared button feedback to the button Btn has just created.
        Tap(b);
        return b;
    }

    // A button opening an object, as one wired to GameObject.SetActive(true).
    static Button Opener(string name, Transform parent, float x, float y, GameObject target)
    {
        var b = B.Opens(name, parent, x, y, target);
        ((RectTransform)b.transform).sizeDelta = new Vector2(110, 90);
        Tap(b);
        return b;
    }


    // Puts a tutorial highlight rectangle of part 1 on a button and its finger over it.
    static void PointAt(RectTransform rect, GameObject finger, Transform target)
    {
        // SetParent with false keeps the local values. Zeroing the position afterwards centres the
        // rect on the button.
        rect.SetParent(target, false);
        rect.localPosition = Vector3.zero;
        rect.sizeDelta = ((RectTransform)target).sizeDelta;
        // Only the finger's world position is copied; it is not reparented, so it does not follow
        // the button if the button later moves.
        if (finger != null) finger.transform.position = target.position;
    }

    /// <summary>
    /// Zero scale hides the element and its children while it stays active.
    /// </summary>
    static T Shrunk<T>(T thing) where T : Component { thing.transform.localScale = Vector3.zero; return thing; }

    /// <summary>
    /// The particle object is positioned under its parent and starts hidden.
    /// </summary>
    static GameObject Effect2(string name, Transform parent, float x, float y) =>
        B.Hidden(B.With(B.Obj(name, parent, x, y), g => g.AddComponent<ParticleSystem>()));

    // A yes/no question over a popup.
    static GameObject Ask(string name, Transform parent, string question, UnityAction yes, UnityAction no)
    {
        // The question popup starts hidden under its parent; its yes and no buttons call the given
        // actions.
        var pop = B.Hidden(Dim(name, parent));
        var w = B.Img("window", pop.transform, 0, 0, 560, 400).transform;
        B.Txt("Text", w, 0, 80, question, 480, 120);
        Tap("yes", w, -130, -110, yes);
        Tap("no", w, 130, -110, no);
        return pop;
    }

    // A banner sliding across the screen (FiveAnima): from initPos to pos1, then to pos2.
    static GameObject Banner(string name, Transform parent, string text)
    {
        // The banner covers the full screen but ignores the pointer. Its markers at x -800 and 800
        // lie past the ±375 edges, so the text starts and ends out of view.
        var flash = B.Img(name, parent, 0, 0, 750, 1334);
        flash.raycastTarget = false;
        var anima = flash.gameObject.AddComponent<FiveAnima>();
        anima.initPos = B.Obj("initPos", flash.transform, -800, 0).transform;
        anima.pos1 = B.Obj("pos1", flash.transform, 0, 0).transform;
        anima.pos2 = B.Obj("pos2", flash.transform, 800, 0).transform;
        anima.move = B.Txt("move", flash.transform, -800, 0, text, 500, 120).transform;
        return B.Hidden(flash.gameObject);
    }

    // One UFO offer: a panel with an ad button and a star button with its price.
    static GameObject Offer(string name, Transform parent, string title, UnityAction ad, UnityAction star, out Button adBtn, out Button starBtn, out Text price)
    {
        // The panel starts at zero scale and is returned hidden, so it needs both showing and
        // scaling before it appears.
        var panel = Shrunk(B.Img(name, parent, 0, 0, 560, 400));
        B.Txt("Text", panel.transform, 0, 120, title, 400);
        adBtn = Tap("double", panel.transform, -130, -100, ad);
        starBtn = Tap("star", panel.transform, 130, -100, star);
        price = B.Txt("price", starBtn.transform, 0, 0, "", 140);
        return B.Hidden(panel.gameObject);
    }

    // One discount or strength level of the shop: its button and price, the owned mark and the lock over it.
    static void Level(string name, string title, Transform parent, float x, float y, out Button btn, out Text price, out GameObject locked, out GameObject owned)
    {
        // The owned mark and the lock both cover the whole 320 x 90 row and start hidden; the lock
        // is added last, so it sits above the owned mark.
        var row = B.Img(name, parent, x, y, 320, 90).transform;
        B.Txt("Text", row, -70, 0, title, 170);
        btn = Tap("button", row, 80, 0, null, 140, 60);
        price = B.Txt("price", btn.transform, 0, 0, "", 140, 60);
        owned = B.Hidden(B.Img("owned", row, 0, 0, 320, 90).gameObject);
        locked = B.Hidden(B.Img("lock", row, 0, 0, 320, 90).gameObject);
    }

    static void CheatField(string name, Transform parent, float y, UnityAction apply)
    {
        var row = B.UI(name, parent, 0, y, 600, 90);
        // The InputField is added to a plain image with no text child of its own.
        B.Img("input", row, -80, 0, 300, 70).gameObject.AddComponent<InputField>();
        Tap("button", row, 180, 0, apply);
    }
}
