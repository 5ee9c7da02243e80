/*
 * Lets the player aim the turrets by holding on this UI element. Pointer down sets targeting_self
 * on Plantform and Challenge, spawns an aim marker that AimFollow keeps under the pointer, and
 * starts CheckAim. Releasing the pointer, or CheckAim finding it outside the band between down and
 * up, clears the flags, asks Progress to re-aim the turrets and removes the marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TargetingSelf : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {

    GameObject aimTemp;
    public GameObject aim;

    public Transform down;
    public Transform up;

    // Start is called before the first frame update
    void Start() {
    }

    public void OnPointerDown (PointerEventData eventData) {
        // An existing marker means aiming is already active, so a second press is ignored.
        if (aimTemp) {
            return;
        }
        // On the first aim, the guide and aim finger are hidden and AimGuide is saved as 1 so they
        // stay hidden.
        if (PlayerPrefs.GetInt("AimGuide", 0) == 0) {
            if (Progress.Instance) {
                Progress.Instance.guide.SetActive(false);
                if (GuideManager.Instance) {
                    GuideManager.Instance.aimFinger.SetActive(false);
                }
            }
            PlayerPrefs.SetInt("AimGuide", 1);
        }
        Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 aiming = new Vector3(mousePosition.x, mousePosition.y + 0.2f, 90);
        if (Plantform.Instance) {
            Plantform.Instance.targeting_self = true;
        }
        if (Challenge.Instance) {
            Challenge.Instance.targeting_self = true;
        }
        aimTemp = Instantiate(aim, aiming, Quaternion.identity);
        StartCoroutine("AimFollow");
        StartCoroutine("CheckAim");
    }

    IEnumerator AimFollow() {
        Transform trans = aimTemp.transform;
        while (true) {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The marker sits 0.4 above the pointer, while TankController aims 0.2 above it.
            Vector3 aiming = new Vector3(mousePosition.x, mousePosition.y + 0.4f, 90);
            trans.position = aiming;
            yield return null;
        }
    }
    public void OnPointerUp(PointerEventData eventData) {
        if (!aimTemp) {
            return;
        }
        if (Plantform.Instance) {
            Plantform.Instance.targeting_self = false;
        }
        if (Progress.Instance) {
            Progress.Instance.RotateFort();
        }
        if (Challenge.Instance) {
            Challenge.Instance.targeting_self = false;
        }
        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }

    /// <summary>
    /// Parameterless form used by CheckAim, which has no pointer event to pass.
    /// </summary>
    public void OnPointerUp() {
        if (!aimTemp) {
            return;
        }
        if (Plantform.Instance) {
            Plantform.Instance.targeting_self = false;
        }
        if (Progress.Instance) {
            Progress.Instance.RotateFort();
        }
        if (Challenge.Instance) {
            Challenge.Instance.targeting_self = false;
        }
        StopCoroutine("AimFollow");
        Destroy(aimTemp);
    }

    IEnumerator CheckAim(){
        while (true) {
            // The Plantform flag is checked first, so the Challenge branch only runs when
            // Plantform is absent or not aiming.
            if (Plantform.Instance && Plantform.Instance.targeting_self) {
                float aimY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                float downY = down.position.y;
                float upY = up.position.y;
                if (aimY < downY || aimY > upY) {
                    OnPointerUp();
                }
            }
            else if (Challenge.Instance && Challenge.Instance.targeting_self) {
                float aimY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
                float downY = down.position.y;
                float upY = up.position.y;
                if (aimY < downY || aimY > upY) {
                    OnPointerUp();
                }
            }
            else {
                // Once both flags are cleared, including by OnPointerUp, the check ends itself, so
                // OnPointerUp does not need to stop it.
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

}
