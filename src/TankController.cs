/*
 * Turns a turret toward a target. While manual aiming is on, it follows the pointer each frame;
 * otherwise AimNearestBrick starts a one-shot turn toward the brick closest in 2D distance. Both
 * paths act only for slots above index 9 whose goState is 0. Both coroutines are started by name,
 * so StopAimNearestBrick can cancel the turn.
 */
using UnityEngine;

public class TankController : MonoBehaviour {
    Transform[] bricks;

    // Start is called before the first frame update
    void Start() {
        StartCoroutine("StartRotateSlef");
    }

    Transform GetNearestBrick() {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        if (bricks.Length == 0) {
            // With no bricks, the turret's own transform is returned, which gives a direction with
            // only a z component.
            return this.transform;
        }

        this.bricks = new Transform[bricks.Length];
        for (int i = 0; i < bricks.Length; i++) {
            this.bricks[i] = bricks[i].transform;
        }
        float distance = 0;
        float closest = 0;
        Transform target = this.bricks[0];

        for (int i = 0; i < this.bricks.Length; i++) {
            distance = Vector2.Distance(this.bricks[i].position, transform.position);

            if (i == 0) {
                closest = distance;
                target = this.bricks[0];
            }

            if (distance < closest) {
                closest = distance;
                target = this.bricks[i];
            }
        }
        return target;
    }


    void RotateToBrick() {
        Transform closest = GetNearestBrick();
        Vector3 dirTarget = new Vector3(closest.position.x, closest.position.y, 89.3f) - transform.position;
        StartCoroutine("StartRotate", dirTarget);
    }

    System.Collections.IEnumerator StartRotate(Vector3 targetDirction) {
        while (true) {
            if (!Plantform.Instance.targeting_self) {
                // Lerp by deltaTime moves a fixed fraction of the remaining gap each frame, so the
                // turn slows as it closes. It ends once the unit vectors are within 0.01 and
                // pauses while manual aiming is on.
                transform.up = Vector3.Lerp(transform.up, targetDirction, Time.deltaTime);
                if (Vector3.Distance(transform.up.normalized, targetDirction.normalized) < 0.01f) {
                    yield break;
                }
            }
            yield return null;
        }
    }

    System.Collections.IEnumerator StartRotateSlef() {
        while (true) {
            if (Plantform.Instance.targeting_self) {
                int index = GetComponent<TankMerge>().plantformIndex;
                if (index > 9 && Plantform.Instance.goState[index] == 0) {
                    Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 dirTarget = new Vector3(mousePosition.x, mousePosition.y + 0.2f, 89.3f) - transform.position;
                    transform.up = Vector3.Lerp(transform.up, dirTarget, Time.deltaTime * 2);
                }
            }
            yield return null;
        }
    }

    public void AimNearestBrick() {
        int index = GetComponent<TankMerge>().plantformIndex;
        if (index > 9 && Plantform.Instance.goState[index] == 0) {
            RotateToBrick();
        }
    }

    public void StopAimNearestBrick() {
        // Stops every StartRotate coroutine running on this component.
        StopCoroutine("StartRotate");
    }
}
