/*
 * Fills the play field with bricks and keeps adding rows. GenerateInitBrick lays out a random 8 by
 * 5 grid, then GenerateNewBrick spawns a row above it and tweens the shared parent down one row
 * spacing, calling itself again when the tween ends. Brick kinds and health come from the saved
 * league, which indexes both bricksNumber and League.leagueTarget. Awake builds the lookup tables
 * and sets the singleton that Brick uses for rewardOneHealth and TopPos.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BrickGenerate : MonoBehaviour {
    public GameObject[] bricks;
    public Transform parent;
    private Vector3 parentPos;

    public Transform bossPos;

    public GameObject goldDown;

    private Vector3 endPos = Vector3.zero;
    [HideInInspector]
    public float[] rewardOneHealth;

    /// <summary>
    /// Maps the name prefixes that Brick tests to the prefabs in bricks, so that array needs at
    /// least seven entries in the listed order.
    /// </summary>
    private Dictionary<string, GameObject> brickDic;
    private string[] bricksNumber;
    private Vector3 brickOffset = Vector3.zero;

    public Transform brickInitPos;
    public Transform TopPos;

    int width;
    int high;

    private static BrickGenerate instance;
    public static BrickGenerate Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        instance = this;
        InitBrickDic();
        InitBrickReward();
        GenerateBrickNumber();
        // Saved after setup so ResetBrickParent can return the parent here after DOMove tweens
        // have shifted it.
        parentPos = parent.position;
    }

    void InitBrickDic() {
        brickDic = new Dictionary<string, GameObject>();
        brickDic.Add("brickSquare", bricks[0]);
        brickDic.Add("brickCircle", bricks[1]);
        brickDic.Add("brickStar", bricks[2]);
        brickDic.Add("brickBoss", bricks[3]);
        brickDic.Add("brickTriangle", bricks[4]);
        brickDic.Add("brickPolygon", bricks[5]);
        brickDic.Add("brickHexagonui", bricks[6]);
    }

    void InitBrickReward() {
        // Brick indexes this by the saved maxFortLv minus one, so that value must stay between 1
        // and the 60 entries here.
        rewardOneHealth = new float[] {
        2f,2f,2f,3f,3f,3f,4f,4f,4f,5f,5f,5f,
        10f,15f,20f,25f,30f,35f,40f,45f,50f,55f,60f,65f,70f,
        75f,80f,85f,90f,95f,100f,105f,110f,115f,120f,125f,130f,135f,140f,145f,150f,155f,160f,
        165f,170f,175f,180f,185f,190f,195f,200f,210f,220f,230f,240f,250f,260f,270f,280f,290f,
        };
    }

    void GenerateBrickNumber() {
        // Holds one entry per league (50 here), each splitting 100 into percentage bands in the
        // order square, triangle, polygon, hexagonui, circle; every entry sums to 100.
        bricksNumber = new string[] {
        "100|0|0|0|0","100|0|0|0|0","100|0|0|0|0","100|0|0|0|0",
        "95|5|0|0|0","95|5|0|0|0","95|5|0|0|0","95|5|0|0|0",
        "90|5|5|0|0","90|5|5|0|0","90|5|5|0|0","90|5|5|0|0",
        "85|5|5|5|0","85|5|5|5|0","85|5|5|5|0",
        "80|5|5|5|5","80|5|5|5|5","80|5|5|5|5","80|5|5|5|5","80|5|5|5|5",
        "75|10|5|5|5","75|10|5|5|5","75|10|5|5|5","75|10|5|5|5","75|10|5|5|5",
        "70|10|10|5|5","70|10|10|5|5","70|10|10|5|5","70|10|10|5|5","70|10|10|5|5",
        "65|10|10|10|5","65|10|10|10|5","65|10|10|10|5","65|10|10|10|5","65|10|10|10|5",
        "60|10|10|10|10","60|10|10|10|10","60|10|10|10|10","60|10|10|10|10","60|10|10|10|10",
        "55|15|10|10|10","55|15|10|10|10","55|15|10|10|10","55|15|10|10|10","55|15|10|10|10",
        "50|15|15|10|10","50|15|15|10|10","50|15|15|10|10","50|15|15|10|10","50|15|15|10|10",
        };
    }

    public void GenerateInitBrick() {
        int level = PlayerPrefs.GetInt("league", 0);
        float leagueTotalHealth = League.Instance.leagueTarget[level];
        string[] rate = bricksNumber[level].Split('|');
        Vector3 originPos = brickInitPos.position;

        // Width, height and spacing are kept in fields because GenerateNewBrick reuses them. This
        // method must run first, otherwise width is 0 and endPos is zero.
        width = 8;
        high = 5;
        brickOffset = new Vector3(0.7f, 0.7f, 0);

        for (int y = 0; y < high; y++) {
            for (int x = 0; x < width; x++) {
                // Each cell is filled with a chance of 60 in 100, since the integer Range excludes
                // its upper bound and yields 1 to 100.
                if (UnityEngine.Random.Range(1, 101) <= 60) {
                    // Example: a league target of 670 at league 0 gives perhealth 670/67 = 10.
                    // Health is then drawn between 5 and 15 and divided by 3, giving about 1.7 to
                    // 5.
                    float perhealth = leagueTotalHealth / ((level + 1) * 67);
                    float health = UnityEngine.Random.Range(perhealth / 2, perhealth * 1.5f) / 3;

                    GameObject newbrick;
                    int num = UnityEngine.Random.Range(1, 101);
                    int square = int.Parse(rate[0]);
                    int triangle = int.Parse(rate[1]);
                    int polygon = int.Parse(rate[2]);
                    int hexagonui = int.Parse(rate[3]);
                    int circle = int.Parse(rate[4]);

                    // With "85|5|5|5|0", num 1 to 85 picks a square, 86 to 90 a triangle, 91 to 95
                    // a polygon and 96 to 100 a hexagonui. The circle branch takes whatever lies
                    // above the first four bands.
                    if (num <= square) {
                        // Within the square band, 199 in 200 rolls give a square and 1 in 200
                        // gives a star with double health.
                        if (UnityEngine.Random.Range(1, 201) <= 199) {
                            newbrick = Instantiate(brickDic["brickSquare"], parent);
                            newbrick.GetComponent<Brick>().healthInt = health;
                        }
                        else {
                            newbrick = Instantiate(brickDic["brickStar"], parent);
                            newbrick.GetComponent<Brick>().healthInt = health * 2;
                        }
                    }
                    else if ((num - square) <= triangle) {
                        newbrick = Instantiate(brickDic["brickTriangle"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health;
                    }
                    else if ((num - square - triangle) <= polygon) {
                        newbrick = Instantiate(brickDic["brickPolygon"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health;
                    }
                    else if ((num - square - triangle - polygon) <= hexagonui) {
                        newbrick = Instantiate(brickDic["brickHexagonui"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health;
                    }
                    else {
                        newbrick = Instantiate(brickDic["brickCircle"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health;
                    }
                    // Positions are world coordinates even though the brick is parented, so the
                    // grid starts at brickInitPos wherever the parent has been moved.
                    newbrick.transform.position = new Vector3(originPos.x + x * brickOffset.x, originPos.y + y * brickOffset.y, 90);
                }
            }
        }
        // endPos is the row slot just above the top grid row: originPos.y + 5 * 0.7 = originPos.y
        // + 3.5.
        endPos = new Vector3(originPos.x, originPos.y + high * brickOffset.y, 0);
        GenerateNewBrick();
    }

    public void GenerateNewBrick() {
        // While DeagGuide is 0, no row is spawned and no tween starts, which also ends the
        // repeating chain.
        if (PlayerPrefs.GetInt("DeagGuide", 0) == 0) {
            return;
        }
        int level = PlayerPrefs.GetInt("league", 0);
        string[] rate = bricksNumber[level].Split('|');
        float leagueTotalHealth = League.Instance.leagueTarget[level];
        for (int x = 0; x < width; x++) {
            if (UnityEngine.Random.Range(1, 101) <= 60) {
                float perhealth = leagueTotalHealth / ((level + 1) * 67);
                float health = UnityEngine.Random.Range(perhealth / 2, perhealth * 1.5f) / 3;

                GameObject newbrick;
                int num = UnityEngine.Random.Range(1, 101);
                int square = int.Parse(rate[0]);
                int triangle = int.Parse(rate[1]);
                int polygon = int.Parse(rate[2]);
                int hexagonui = int.Parse(rate[3]);
                int circle = int.Parse(rate[4]);
                if (num <= square) {
                    if (UnityEngine.Random.Range(1, 201) <= 199) {
                        newbrick = Instantiate(brickDic["brickSquare"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health;
                    }
                    else {
                        newbrick = Instantiate(brickDic["brickStar"], parent);
                        newbrick.GetComponent<Brick>().healthInt = health * 2;
                    }
                }
                else if ((num - square) <= triangle) {
                    newbrick = Instantiate(brickDic["brickTriangle"], parent);
                    newbrick.GetComponent<Brick>().healthInt = health;
                }
                else if ((num - square - triangle) <= polygon) {
                    newbrick = Instantiate(brickDic["brickPolygon"], parent);
                    newbrick.GetComponent<Brick>().healthInt = health;
                }
                else if ((num - square - triangle - polygon) <= hexagonui) {
                    newbrick = Instantiate(brickDic["brickHexagonui"], parent);
                    newbrick.GetComponent<Brick>().healthInt = health;
                }
                else {
                    newbrick = Instantiate(brickDic["brickCircle"], parent);
                    newbrick.GetComponent<Brick>().healthInt = health;
                }

                // Each new row goes to the same world height, endPos.y. The parent has moved down
                // 0.7 since the previous row, so the rows stay exactly one spacing apart.
                newbrick.transform.position = new Vector3(endPos.x + x * brickOffset.x, endPos.y, 90);
            }
        }

        // A linear two-second move by one row spacing; its completion callback spawns the next
        // row.
        parent.DOMove(parent.transform.position + new Vector3(0, -brickOffset.y, 0f), 2f).OnComplete(() => {
            GenerateNewBrick();
        }).SetEase(Ease.Linear);
    }

    public void clearBrick() {
        int childNum = parent.childCount;
        // Destroy takes effect at the end of the frame, so childCount and the GetChild indices
        // stay valid while the loop runs.
        for (int i = 0; i < childNum; i++) {
            Destroy((parent.GetChild(i)).gameObject);
        }
    }

    public void OpenBrick5X() {
        goldDown.SetActive(true);
    }

    public void CloseBrick5X() {
        goldDown.GetComponent<GoldDown>().CloseGoldDown();
    }

    public void MoveDownBrick()
    {
        // Moves from the parent's current position, so repeated calls add up; ResetBrickParent
        // undoes all of them.
        parent.DOMove(parent.position - new Vector3(0, 6, 0), 0.5f).SetEase(Ease.OutBack);
        Progress.Instance.ClearBall();
    }

    public void ResetBrickParent()
    {
        parent.position = parentPos;
    }
}
