/*
 * Gives the signed vertical gap from this object to the lowest Brick-tagged object; Brick uses it
 * to decide whether to stop the alarm.
 */
using UnityEngine;

public class BrickMesh : MonoBehaviour {

    private static BrickMesh instance;
    public static BrickMesh Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        instance = this;
    }

    #region Attribute Methods

    public float GetNearestDistance() {
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        if (bricks.Length == 0) {
            return 0;
        }

        Transform[] brickTransforms = new Transform[bricks.Length];
        for (int i = 0; i < bricks.Length; i++) {
            brickTransforms[i] = bricks[i].transform;
        }

        float close = 0;
        float closest = 0;
        for (int i = 0; i < brickTransforms.Length; i++) {
            // Example: bricks at y 3 and 1, with this object at y 2, give offsets 1 and -1, so -1
            // is returned. With no bricks the result is 0, the same as for a brick level with this
            // object.
            close = brickTransforms[i].position.y - transform.position.y;

            if (i == 0) {
                closest = close;
            }

            if (close < closest) {
                closest = close;
            }
        }

        return closest;
    }
    #endregion
}
