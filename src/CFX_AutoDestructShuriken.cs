/*
 * Hides or destroys this object once its particle system, counting child systems, has finished. It
 * checks every half second, starting each time the object is enabled.
 */
using System.Collections;
using UnityEngine;

/*  This script is attached to particle prefabs that self-destroy.
 *  It checks every half second if the particles are alive; if they're
 *  not then the game object is destroyed.
 *
 *  This script also has the option to Deactivate, for situations when
 *  you want to reuse the particle over and over (for example as bullet
 *  impact FX), thereby saving the CPU load from instantiating.
 */

[RequireComponent (typeof (ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {
    public bool OnlyDeactivate;

    /// <summary>
    /// Runs on every enable, so an effect that was hidden and then re-enabled gets a fresh check.
    /// Unity stops the coroutine when the object is deactivated.
    /// </summary>
    void OnEnable() {
        StartCoroutine ("CheckIfAlive");
    }
    IEnumerator CheckIfAlive() {
        ParticleSystem ps = GetComponent<ParticleSystem> ();
        while (ps != null) {
            yield return new WaitForSeconds (0.5f);

            // IsAlive(true) also counts child particle systems, so the object stays until every
            // child has finished.
            if (!ps.IsAlive (true)) {
                if (OnlyDeactivate) {
                    gameObject.SetActive (false);
                    break;
                }
                Destroy (this.gameObject);
                break;
            }
        }
    }

}
