/*
 * Gives a challenge brick hit points that each colliding ball's atk lowers, and shows what remains
 * with a unit suffix on the child TextMesh named health. A hit that leaves at least 1 health plays
 * a scale-and-fade shadow. A hit that takes it below 1 plays the destroy particle and a
 * heavy haptic, may stop the alarm, and checks whether the level is cleared. The object name
 * prefix (brickSquare, brickBoss, brickStar) picks the shadow timing, whether
 * FlyDiamond.DestroyBoss runs, and whether the brick is removed. When the last brick goes, a pass
 * popup offers a plain claim or an ad-doubled claim, and both unlock the next level.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Brick_Challenge : MonoBehaviour {
    private TextMesh healthText;
    public float healthInt;     // 血量
    public GameObject brickShadow;                                                          
    void Start () {
        healthText = transform.Find("health").GetComponent<TextMesh> ();
        string healthString = Conversion.StringUnitBrick (healthInt);
        // A four-character label such as 123K (from 123456) gets a smaller font, except on bosses.
        // The size is set only here, so later labels keep it.
        if (healthString.Length == 4 && !name.StartsWith("brickBoss")) {
            healthText.fontSize = 37;
        }
        healthText.text = healthString;
	}
	void OnCollisionEnter2D(Collision2D coll){
        // Every object that collides with the brick must carry BallAtk; its atk is subtracted as
        // damage.
        float atkint = coll.gameObject.GetComponent<BallAtk>().atk;
        healthInt -= atkint;
        // FloatCompare is a >= test, so this branch runs only while at least 1 health is left.
        // Below 1 counts as a kill, as in the removal test below.
        if (Conversion.FloatCompare(healthInt,1)) {     // 如果血量加没变就是打过砖块 否则砖块死亡
            BrickAttacked();
        } else {
            BrickDestroied();
        }
        healthText.text = Conversion.StringUnitBrick(healthInt);
        // Any health below 1 removes the brick, as the branch above counts it a kill. Names
        // without one of the three prefixes are never removed here.
        if (!Conversion.FloatCompare(healthInt,0) || healthInt < 1) {              // 砖块死亡
            if (transform.name.StartsWith("brickSquare")) {
                // The Brick tag is cleared at once because Destroy only takes effect at the end of
                // the frame, and pass checks count Brick-tagged objects.
                gameObject.tag = "Untagged";
                Destroy(gameObject);
            } else if (transform.name.StartsWith("brickBoss")) {
                gameObject.tag = "Untagged";
                FlyDiamond.Instance.DestroyBoss(transform,1);
                Destroy(gameObject);
            } else if (transform.name.StartsWith("brickStar")) {
                gameObject.tag = "Untagged";
                FlyDiamond.Instance.DestroyBoss(transform,1);
                Destroy(gameObject);
            } 
        }
	}
    public void AllDestroied() {
        // Plays the destroy particle 5 units further along z and removes it after 2 seconds. The
        // brick is removed with no damage, haptic or pass check.
        Destroy(Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity),2);
        Destroy(gameObject);
    }
    private void BrickAttacked() {
        // The shadow is a child placed at the brick's center. Bosses pulse to 1.2 scale over 0.5
        // s, fading to 0.1 alpha; the others do so over 0.2 s, fading to 0.3 alpha. Both then
        // destroy the shadow.
        GameObject shadow = Instantiate(brickShadow,transform);
        Transform shadowTra = shadow.transform;
        shadowTra.localPosition = Vector3.zero;
        Color originalColor = shadowTra.GetComponent<SpriteRenderer>().color;
        if (transform.name.StartsWith("brickBoss")) {
            shadowTra.DOScale(1.2f, 0.5f).OnComplete(delegate {
                Destroy(shadow);     
            });
            shadowTra.GetComponent<SpriteRenderer>().DOColor(new Color(originalColor.r,originalColor.g,originalColor.b,0.1f),0.5f);
        }else {
            shadowTra.DOScale(1.2f, 0.2f).OnComplete(delegate {
                Destroy(shadow);
            });
            shadowTra.GetComponent<SpriteRenderer>().DOColor(new Color(originalColor.r, originalColor.g, originalColor.b, 0.3f), 0.2f);
        }
    }
    private void BrickDestroied() {
        Destroy(Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5), Quaternion.identity), 2);
        MultiHaptic.HapticHeavy();
        // Stops the alarm only while BrickMesh reports a nearest distance above zero.
        if (BrickMesh.Instance.GetNearestDistance() > 0) {
            Alarm.Instance.StopAlarm();
        }
        CheckChallengePass();
    }

    // 检查是否闯关成功
    private void CheckChallengePass() {
        // The brick being killed is still tagged Brick here, because its tag is cleared only after
        // this returns. A count of one therefore means it was the last brick.
        if (GameObject.FindGameObjectsWithTag("Brick").Length <= 1) {
            // 成功
            GameObject OverPop = Instantiate(Challenge.Instance.PassPop, GameObject.Find("Canvas").transform);
            // Turns off firing on the fort while the popup is showing.
            GameObject.FindGameObjectWithTag("fort").GetComponent<ShootBall>().shootSwitch = false;
            OverPop.transform.Find("yes").GetComponent<Button>().onClick.AddListener(delegate() {
                int curchallengeLv = Challenge.Instance.curLv;
                int maxunlocklv = PlayerPrefs.GetInt("maxUnLockLv", 1);
                // maxUnLockLv only ever rises. Clearing level 3 with a max of 3 stores 4, while
                // replaying level 1 leaves it unchanged.
                if (curchallengeLv >= maxunlocklv) {
                    PlayerPrefs.SetInt("maxUnLockLv", curchallengeLv + 1);
                }
                // The second argument is false here for the plain reward and true in the ad path
                // for the doubled one. Quest then reads curLv after DestroyScene has run.
                Challenge.Instance.PassChallengeLv(Challenge.Instance.curLv,false);
                Challenge.Instance.DestroyScene();
                Destroy(OverPop);
                TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(),"success");
            });
            OverPop.transform.Find("double").GetComponent<Button>().onClick.AddListener(delegate() {
                // With no ad loaded, shows a 3-second tip whose language depends on
                // PushManager.ReadLanguage, and leaves the popup open.
                if (!TTADManager.Instance.couldShow)
                {
                    TipPop.GenerateTip((PushManager.ReadLanguage()) ? "广告尚未加载, 请稍后再试" : "Ad not ready, try again later", 3f);
                    return;
                }
                TTADManager.Instance.Ad_Show_Event("DoubleChallenge");
                TTADManager.Instance.Ad_Button_Click("DoubleChallenge");
                TTADManager.Instance.AutoShowReward();

                TTADManager.Instance.CheckRewardEvent();

                // The unlock and the doubled payout happen only when RewardFinish fires, not when
                // the button is pressed.
                TTADManager.Instance.RewardFinish += () =>
                {
                    TTADManager.Instance.Ad_View("DoubleChallenge");
                    int curchallengeLv = Challenge.Instance.curLv;
                    int maxunlocklv = PlayerPrefs.GetInt("maxUnLockLv", 1);
                    if (curchallengeLv >= maxunlocklv)
                    {
                        PlayerPrefs.SetInt("maxUnLockLv", curchallengeLv + 1);
                    }
                    Challenge.Instance.PassChallengeLv(Challenge.Instance.curLv,true);
                    Challenge.Instance.DestroyScene();
                    Destroy(OverPop);
                    TTADManager.Instance.Quest(Challenge.Instance.curLv.ToString(), "success");
                };
            });
        }
    }
}
