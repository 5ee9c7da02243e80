/*
 * Fires balls from a turret in bursts while shootSwitch is on. One coroutine, started in Start,
 * fires shootNumber balls 0.1 s apart, then waits shootRate, scaled by ShootShop.speed when that
 * exists, before the next burst. Each ball carries its damage in BallAtk, which Brick reads on
 * collision.
 */
using System.Collections;
using UnityEngine;

public class ShootBall : MonoBehaviour {
    public GameObject ball;
    private Transform ballParent;

    private Transform generagePos;
    private Transform generagePos2;

    public bool shootSwitch = false;
    public bool shootDouble = false;

    public int fortLv = 0;

    public float shootAtack = 1f;
    public float shootRate = 0.5f;
    public float shootSpeed = 500f;
    public int shootNumber = 1;
    public float shootSize = 0.2f;
    public Color shootColor = Color.white;

    // Use this for initialization
    void Start() {
        ballParent = GameObject.Find("BallParent").transform;
        generagePos = transform.Find("generatePos");
        generagePos2 = transform.Find("generatePos2");
        StartCoroutine(Shoot());
    }

    IEnumerator Shoot() {
        // Counts shots within the current burst; it is reset to 0 when the burst ends.
        int curShoot = 0;
        while (true) {
            if (shootSwitch) {
                // A burst runs to its end even if shootSwitch turns off partway, because this
                // inner loop does not check the switch.
                while (true) {
                    AudioManager.Instance.PlayAudio("shootAudio");
                    //Shoot
                    GameObject temp = Instantiate(ball, generagePos.position, Quaternion.identity, ballParent);
                    if (ShopManager.Instance) {
                        // Example: shootAtack 1, an upAddition of 2 and a rankAddition_ATK of 20
                        // give 1 * 2 * 1.2 = 2.4 damage.
                        float upAddition = ShopManager.Instance.upAddition[PlayerPrefs.GetInt("upLevel", 1) - 1];
                        float addition = (100f + PlayerPrefs.GetFloat("rankAddition_ATK", 0f)) / 100;
                        temp.GetComponent<BallAtk>().atk = shootAtack * upAddition * addition;
                    }
                    else {
                        temp.GetComponent<BallAtk>().atk = shootAtack;
                    }
                    temp.transform.localScale *= 1.25f;
                    temp.GetComponent<Rigidbody2D>().AddForce((transform.up) * shootSpeed);
                    temp.transform.rotation = transform.rotation;

                    if (shootDouble) {
                        GameObject temp2 = Instantiate(ball, generagePos2.position, Quaternion.identity, ballParent);
                        temp2.GetComponent<BallAtk>().atk = temp.GetComponent<BallAtk>().atk;
                        temp2.transform.localScale *= 1.25f;
                        temp2.GetComponent<Rigidbody2D>().AddForce((transform.up) * shootSpeed);
                        temp2.transform.rotation = transform.rotation;
                    }

                    // A shootNumber of 0 or less still fires one ball per burst, since the count
                    // is at least 1 after the increment.
                    if (++curShoot >= shootNumber) {
                        curShoot = 0;
                        break;
                    }
                    else {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                if (ShootShop.Instance) {
                    yield return new WaitForSeconds(shootRate * ShootShop.Instance.speed);
                }
                else {
                    yield return new WaitForSeconds(shootRate);
                }
            }
            // Waits one frame between checks, so an idle switch does not spin the loop within a
            // single frame.
            yield return null;
        }
    }
}
