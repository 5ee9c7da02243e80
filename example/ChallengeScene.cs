// The Challenge scene (level mode), the host's part: camera, managers, the canvas with the play area, the level
// list and the tutorial, and the prefabs the challenge scripts instantiate (popups, 50 levels, ball, effects).
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Build;

public static class ChallengeScene
{
    public static void Build()
    {
        // The camera sits at z -10 and looks along +z. Orthographic size 6.67 is half the
        // 13.34-unit view height, so with the canvas's 0.01 scale the 1334 canvas pixels fill the
        // view exactly.
        var cam = B.Obj<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.orthographicSize = 6.67f;
        cam.transform.position = new Vector3(0, 0, -10);
        // Pointer and click events on the canvas are routed through this EventSystem and the
        // canvas's GraphicRaycaster.
        B.Obj<EventSystem>("EventSystem");

        // Managers
        B.Obj<TTADManager>("TTADManager");
        // CloneTemp receives a prefab that already carries a Timer component, rather than an empty
        // object.
        B.Obj<TimerCreater>("TimerCreater").CloneTemp = B.With(Host.Prefab("CloneTemp"), p => p.AddComponent<Timer>());
        var audio = B.Obj<AudioManager>("AudioManager");
        audio.audioSource = B.With(Host.Prefab("audioSource"), p => p.AddComponent<AudioSource>());
        // Reflection gives every public AudioClip field of AudioManager a clip named after that
        // field. A new clip field is filled here without any change to this code.
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(audio, B.Sound(f.Name));
        var ps = B.Obj<PSManager>("PSManager");
        ps.DestroyPS = Effect("DestroyPS");
        ps.LevelUp = Effect("LevelUp");
        ps.LevelPass = Effect("LevelPass");
        var challenge = B.Obj<Challenge>("Challenge");
        challenge.ballParent = B.Obj("BallParent").transform;

        // The alarm line: bricks crossing it start the alarm; BrickMesh measures from it
        var line = B.Obj("AlarmLine", null, 0, -2.5f);
        // A thin trigger spans the full 7.5-unit view width at y -2.5. Being a trigger, it reports
        // overlaps but never stops a brick.
        B.With(line.AddComponent<BoxCollider2D>(), c => { c.isTrigger = true; c.size = new Vector2(7.5f, 0.1f); });
        line.AddComponent<AlarmTrigger_Challenge>();
        line.AddComponent<BrickMesh>();

        var canvas = B.Canvas("Canvas");

        // Play area: aiming (pointer from y -600 to 520 px), the star count, restart and give up, the alarm
        var aimArea = B.Img("aimArea", canvas, 0, -40, 750, 1120);
        // The image is fully transparent but still a raycast target, so it catches presses over
        // the play area without drawing anything.
        aimArea.color = Color.clear;
        var targeting = aimArea.gameObject.AddComponent<TargetingSelf>();
        targeting.aim = B.With(Host.Prefab("aim"), p => B.Sprite(p));
        // down and up are zero-size markers on the area's edges. aimArea is centred at -40 with
        // height 1120, so local ±560 falls at canvas y -600 and 520, which is world y -6 and 5.2.
        targeting.down = B.UI("down", aimArea.transform, 0, -560, 0, 0);
        targeting.up = B.UI("up", aimArea.transform, 0, 560, 0, 0);
        B.Img("star2Icon", canvas, -40, 600, 50, 50);
        challenge.star2Text = B.Txt("star2", canvas, 40, 600, "0", 100);
        B.Btn("restart", canvas, -270, 600, challenge.OnRestarBtn);
        B.Btn("giveUp", canvas, 270, 600, challenge.DestroyScene);
        // The strip sits at canvas y -250, the same height as the AlarmLine's world y -2.5. It
        // ignores the pointer so it never blocks aiming, and it starts hidden.
        var alarm = B.Img("alarm", canvas, 0, -250, 750, 20);
        alarm.raycastTarget = false;
        B.Obj<Alarm>("Alarm").alarm = B.Hidden(alarm.gameObject);
        var fly = B.UI<FlyDiamond>("FlyDiamond", canvas, 0, 0, 0, 0);
        // flyGold and flyStar are RectTransform prefabs rather than scene objects. Gold gets two
        // image children; the star gets an image on its own root that ignores the pointer.
        fly.flyGold = UIPrefab("flyGold");
        B.Img("gold", fly.flyGold);
        B.Img("shine", fly.flyGold);
        fly.flyStar = UIPrefab("flyStar", 60, 60);
        B.With(fly.flyStar.gameObject.AddComponent<Image>(), s => { s.sprite = B.Art("flyStar"); s.raycastTarget = false; });

        // Level list: star count, passed levels, tries left, home, 50 level buttons (5 x 10)
        var list = B.Img("challengeUI", canvas, 0, 0, 750, 1334).transform;
        challenge.challengeUI = list.gameObject;
        B.Txt("title", list, 0, 600, "SECRET EXPLORATION", 400);
        B.Btn("home", list, -300, 600, challenge.OnHomeBtn, 100, 70);
        fly.StarPos = B.Img("starIcon", list, 200, 600, 50, 50).transform;
        challenge.starText = B.Txt("star", list, 290, 600, "0", 120);
        // Diamond is handed the same Text as challenge.starText, so both write to one label.
        B.Obj<Diamond>("Diamond").diamond = challenge.starText;
        B.Txt("passedLabel", list, -250, 500, "Passed");
        challenge.passText = B.Txt("passNum", list, -110, 500, "", 100);
        B.Txt("triesLabel", list, 110, 500, "Free times");
        challenge.retry = B.Txt("triesNum", list, 260, 500, "", 100);
        for (int i = 1; i <= 50; i++)
        {
            // The buttons form five columns 130 px apart and rows 100 px apart. Level 1 is at
            // (-260, 400), level 5 at (260, 400), level 6 at (-260, 300) and level 50 at (260,
            // -500).
            var button = B.Btn("lv" + i, list, -260 + 130 * ((i - 1) % 5), 400 - 100 * ((i - 1) / 5), null, 110, 80);
            B.Txt("Text", button.transform, 0, 0, i.ToString(), 110, 80);
            var lv = button.gameObject.AddComponent<ChallengeLv>();
            lv.lv = i;
            lv.normalBtn = button;
            // Every level button starts non-interactable, with its lock image on top and its
            // passed mark hidden.
            button.interactable = false;
            lv.unlock = B.Img("lock", button.transform, 0, 0, 110, 80).gameObject;
            lv.owner = B.Hidden(B.Img("passed", button.transform, 35, 25, 40, 40).gameObject);
        }

        // Level tutorial: overlay with a highlight on level 1 and a finger
        var guides = B.Obj<ChallengeGuideManager>("ChallengeGuideManager");
        // levelGuide matches the level 1 button's position and size but has zero scale, so it
        // shows nothing until it is scaled up.
        guides.levelGuide = B.UI("levelGuide", list, -260, 400, 110, 80);
        guides.levelGuide.localScale = Vector3.zero;
        var overlay = B.Img("guide", canvas, 0, 0, 750, 1334);
        overlay.color = new Color(0, 0, 0, 0.6f);
        overlay.raycastTarget = false;
        var highlight = B.Img("highlight", overlay.transform, 0, 0, 0, 0);
        highlight.raycastTarget = false;
        overlay.gameObject.AddComponent<Guide>().highlight = (RectTransform)highlight.transform;
        guides.guide = B.Hidden(overlay.gameObject);
        // The finger root sits on the level 1 button. Its start marker (40, -50) is where the
        // finger is placed, and end (10, -15) lies nearer the button's centre.
        var fingerRoot = B.UI("levelFinger", canvas, -260, 400, 0, 0);
        var finger = B.Img("finger", fingerRoot, 40, -50, 60, 60);
        finger.raycastTarget = false;
        var buyFinger = finger.gameObject.AddComponent<BuyFinger>();
        buyFinger.start = B.UI("start", fingerRoot, 40, -50, 0, 0);
        buyFinger.end = B.UI("end", fingerRoot, 10, -15, 0, 0);
        guides.levelFinger = B.Hidden(fingerRoot.gameObject);

        // The fade between list and level
        challenge.mask = B.Img("mask", canvas, 0, 0, 750, 1334);
        // The image is clear and not a raycast target, so it hides nothing and blocks no clicks
        // while its colour stays clear.
        challenge.mask.color = Color.clear;
        challenge.mask.raycastTarget = false;

        // Pop names its two buttons after its last two arguments, so these popups hold children
        // called yes/no and yes/double.
        challenge.RetryPop = Pop("RetryPop", "Continue to challenge?", "yes", "no");
        challenge.PassPop = Pop("PassPop", "Challenge Complete", "yes", "double");

        // The 50 levels: a fort (at depth 90, as TankController_Cha's aim point) shooting up at a few
        // bricks that come down, walls, and the Down floor that ends balls. Level n: n attack, 5n health.
        var ball = Host.Prefab("ball");
        // One ball prefab is shared by the ShootBall of all 50 levels. Its layer must stay 8 for
        // the layer rule on the next line to apply.
        ball.layer = 8;
        Physics2D.IgnoreLayerCollision(8, 8);   // balls (layer 8) pass through each other
        ball.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        B.Sprite(ball);
        ball.AddComponent<CircleCollider2D>();
        ball.AddComponent<Rigidbody2D>();
        // The trail component is present but starts disabled.
        ball.AddComponent<TrailRenderer>().enabled = false;
        ball.AddComponent<Ball>();
        ball.AddComponent<BallAtk>();
        var shadow = B.With(Host.Prefab("brickShadow"), p => B.Sprite(p));
        challenge.challenges = new GameObject[50];
        for (int lv = 1; lv <= 50; lv++)
        {
            // Level lv is stored at index lv - 1, so level 1 is challenges[0].
            var level = challenge.challenges[lv - 1] = Host.Prefab("challenge" + lv);
            level.AddComponent<ObjManager_cha>();
            var fort = B.Obj("RealTank", level.transform);
            // z 90 is the canvas depth, and y -4.8 puts the fort near the bottom of the 6.67-unit
            // half-height.
            fort.transform.localPosition = new Vector3(0, -4.8f, 90);
            fort.tag = "fort";
            // Fort art repeats every ten levels: levels 1 and 11 both use fort1, and level 10 uses
            // fort10.
            B.Sprite(fort, "fort" + (1 + (lv - 1) % 10));
            var shoot = fort.AddComponent<ShootBall>();
            shoot.ball = ball;
            shoot.shootSwitch = true;
            shoot.shootAtack = lv;
            fort.AddComponent<TankController_Cha>();
            B.Obj("generatePos", fort.transform, 0, 0.6f);
            B.Obj("generatePos2", fort.transform, 0.25f, 0.6f);
            var bricks = B.Obj<Move_Challenge>("bricks", level.transform);
            bricks.brick = bricks.transform;
            // Speed rises 0.001 per level, from 0.051 at level 1 to 0.1 at level 50.
            bricks.speed = 0.05f + lv * 0.001f;
            // Integer division gives three bricks for levels 1–10, four for 11–20, and so on up to
            // seven for 41–50.
            int count = 3 + (lv - 1) / 10;
            for (int i = 0; i < count; i++)
            {
                // Only levels divisible by ten have a boss, and it is always the last brick of
                // that level.
                bool boss = lv % 10 == 0 && i == count - 1;
                // Bricks fill rows of three at x -1.5, 0 and 1.5. i / 3 is integer division before
                // the multiply, so rows sit at y 1.5, 2.7 and 3.9; the seventh brick is at (-1.5,
                // 3.9).
                var brick = B.Obj(boss ? "brickBoss" : "brickSquare" + (i + 1), bricks.transform, (i % 3 - 1) * 1.5f, 1.5f + i / 3 * 1.2f);
                brick.tag = "Brick";
                B.Sprite(brick, boss ? "brickBoss" : "brickSquare");
                brick.AddComponent<BoxCollider2D>();
                brick.AddComponent<Rigidbody2D>();
                var health = brick.AddComponent<Brick_Challenge>();
                // At level 20 the boss gets 5 * 20 * 3 = 300 health and the other three bricks 100
                // each.
                health.healthInt = 5 * lv * (boss ? 3 : 1);
                health.brickShadow = shadow;
                B.Obj<TextMesh>("health", brick.transform);
            }
            // Side walls at x ±3.6 stand just inside the 3.75-unit half-width of the view. The top
            // wall is at y 5.4, and the Down floor at y -6.2 lies below the fort.
            Wall("wallLeft", level.transform, -3.6f, 0, 0.3f, 14);
            Wall("wallRight", level.transform, 3.6f, 0, 0.3f, 14);
            Wall("wallTop", level.transform, 0, 5.4f, 7.5f, 0.3f);
            Wall("Down", level.transform, 0, -6.2f, 7.5f, 0.3f).tag = "Down";
        }
    }

    /// <summary>
    /// The effect prefab carries only a ParticleSystem.
    /// </summary>
    static GameObject Effect(string name) => B.With(Host.Prefab(name), p => p.AddComponent<ParticleSystem>());

    static GameObject Wall(string name, Transform parent, float x, float y, float w, float h)
    {
        var wall = B.Obj(name, parent, x, y);
        // Only the collider size is set, with the default zero offset, so each wall is centred on
        // its position.
        wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return wall;
    }

    // A popup prefab: a dimming background, its title and two buttons the scripts find and wire.
    static GameObject Pop(string name, string title, string left, string right)
    {
        var pop = UIPrefab(name);
        // The dimming background is the first child, so the title and buttons added after it draw
        // over it.
        B.Img("bg", pop, 0, 0, 750, 1334).color = new Color(0, 0, 0, 0.7f);
        B.Txt("Text", pop, 0, 150, title, 500, 100);
        B.Btn(left, pop, -150, -150);
        B.Btn(right, pop, 150, -150);
        return pop.gameObject;
    }

    /// <summary>
    /// The cast works because adding a RectTransform replaces the prefab's plain Transform. w and h
    /// default to 100.
    /// </summary>
    static RectTransform UIPrefab(string name, float w = 100, float h = 100) =>
        B.With((RectTransform)Host.Prefab(name).AddComponent<RectTransform>(), rt => rt.sizeDelta = new Vector2(w, h));
}
