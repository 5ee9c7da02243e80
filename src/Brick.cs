/*
 * Tracks one brick's health as balls hit it and shows the value on a child text label. On
 * destruction it plays effects, passes a reward to FlyDiamond and makes the turret slots re-aim.
 * BrickGenerate sets healthInt right after Instantiate, before Start copies it into totalHealth.
 * Rewards are derived from that starting value, scaled by BrickGenerate.rewardOneHealth for the
 * saved maxFortLv. The brick kind is read from the object's name prefix, so the branches depend on
 * those prefixes.
 */
using UnityEngine;
using DG.Tweening;

public class Brick : MonoBehaviour {
    private TextMesh healthText;
    [HideInInspector]
    public float healthInt;

    /// <summary>
    /// Starting health, fixed in Start; reward sizes use it rather than the health still left.
    /// </summary>
    private float totalHealth;
    public GameObject brickShadow;

    // Use this for initialization
    void Start () {
        healthText = this.transform.Find("health").GetComponent<TextMesh>();
        string text = Conversion.StringUnitBrick(healthInt);
        // A four-character label is shrunk to size 37, except on boss and triangle bricks, which
        // keep the font size set on the prefab.
        if (text.Length == 4 && !this.name.StartsWith("brickBoss") && !this.name.StartsWith("brickTriangle")) {
            healthText.fontSize = 37;
        }
        healthText.text = text;
        totalHealth = healthInt;
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        // Every object that collides with a brick must carry a BallAtk component, because the
        // damage is read from it without a check.
        float atk = coll.gameObject.GetComponent<BallAtk>().atk;
        healthInt -= atk;
        if (Conversion.FloatCompare(healthInt, 1.0f)) {
            BrickAttacked();
        } else {
            BrickDestroied();
        }
        healthText.text = Conversion.StringUnitBrick(healthInt);
        if (!Conversion.FloatCompare(healthInt, 0.0f) || healthInt < 1.0f) {
            if (transform.name.StartsWith("brickSquare") || transform.name.StartsWith("brickCircle") || transform.name.StartsWith("brickTriangle") || transform.name.StartsWith("brickPolygon") || transform.name.StartsWith("brickHexagonui")) {
                // The tag is cleared before re-aiming, so FindGameObjectsWithTag("Brick") in
                // TankController and BrickMesh no longer finds this brick; Destroy only removes it
                // at the end of the frame.
                gameObject.tag = "Untagged";
                RotateFort();
                // Example with maxFortLv 1 (factor 2): totalHealth 3 gives 3*2/10 = 0.6, which is
                // below 1, so the undivided 6 is sent with the fourth argument false. totalHealth
                // 5 gives 1.0, which is sent as it is with that argument true.
                float rewardOneHealth = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1] / 10.0f;
                if (rewardOneHealth < 1f) {
                    FlyDiamond.Instance.DestroyBrick(transform, totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1], true, false, true);
                }
                else {
                    FlyDiamond.Instance.DestroyBrick(transform, rewardOneHealth, true, true, true);
                }
                Destroy(gameObject);
            }
            else if (transform.name.StartsWith("brickBoss")) {
                gameObject.tag = "Untagged";
                RotateFort();
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
            else if (transform.name.StartsWith("brickStar")) {
                gameObject.tag = "Untagged";
                RotateFort();
                FlyDiamond.Instance.DestroyBoss(transform, 1);
                Destroy(gameObject);
            }
        }
    }

    public void AllDestroied() {
        // Bricks above TopPos are left in place and give nothing.
        if (transform.position.y > BrickGenerate.Instance.TopPos.position.y) {
            return;
        }
        Destroy(Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5f), Quaternion.identity), 2f);
        if (transform.name.StartsWith("brickSquare")) {
            // Only square bricks pay out here, and without the division by 10 used on a hit kill.
            float rewardOneHealth = totalHealth * BrickGenerate.Instance.rewardOneHealth[PlayerPrefs.GetInt("maxFortLv", 1) - 1];
            FlyDiamond.Instance.AllScreenDestroy(transform, rewardOneHealth);
        }
        Destroy(gameObject);
    }

    private void BrickAttacked() {
        // The shadow is parented to the brick at its centre, then grows to 1.2 and fades. The boss
        // flash is slower (0.5 s) and fainter (alpha 0.1) than the 0.2 s, alpha 0.3 flash of the
        // other kinds.
        GameObject temp = Instantiate(brickShadow, transform);
        Transform tempTrans = temp.transform;
        tempTrans.localPosition = Vector3.zero;
        Color tempColor = tempTrans.GetComponent<SpriteRenderer>().color;
        if (transform.name.StartsWith("brickBoss")) {
            tempTrans.DOScale(1.2f, 0.5f).OnComplete(() => {
                Destroy(temp);
            });
            tempTrans.GetComponent<SpriteRenderer>().DOColor(new Color(tempColor.r, tempColor.g, tempColor.b, 0.1f), 0.5f);
        }
        else if (transform.name.StartsWith("brickSquare") || transform.name.StartsWith("brickCircle") || transform.name.StartsWith("brickPolygon") || transform.name.StartsWith("brickHexagonui")) {
            tempTrans.DOScale(1.2f, 0.2f).OnComplete(() => {
                Destroy(temp);
            });
            tempTrans.GetComponent<SpriteRenderer>().DOColor(new Color(tempColor.r, tempColor.g, tempColor.b, 0.3f), 0.2f);
        }
        else if (transform.name.StartsWith("brickTriangle")) {
            tempTrans.DOScale(1.2f, 0.2f).OnComplete(() => {
                Destroy(temp);
            });
            tempTrans.GetComponentInChildren<SpriteRenderer>().DOColor(new Color(tempColor.r, tempColor.g, tempColor.b, 0.3f), 0.2f);
        }
    }

    private void BrickDestroied() {
        Destroy(Instantiate(PSManager.Instance.DestroyPS, new Vector3(transform.position.x, transform.position.y, transform.position.z + 5f), Quaternion.identity), 2f);
        MultiHaptic.HapticHeavy();
        // This runs before the tag is cleared, so this brick is still counted. The alarm stops
        // only when every Brick-tagged object lies above BrickMesh, since having no bricks returns
        // 0.
        if (BrickMesh.Instance.GetNearestDistance() > 0f) {
            Alarm.Instance.StopAlarm();
        }
    }

    private void RotateFort() {
        Transform[] forts = Plantform.Instance.plantforms_go;
        // Slots below index 10 are skipped, matching the index > 9 check in
        // TankController.AimNearestBrick. Stopping first cancels any turn still running, so each
        // turret turns toward the brick that is now nearest.
        for (int i = 10; i < forts.Length; i++) {
            if (forts[i] != null) {
                forts[i].GetComponent<TankController>().StopAimNearestBrick();
                forts[i].GetComponent<TankController>().AimNearestBrick();
            }
        }
    }
}
