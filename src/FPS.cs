/*
 * Sets the target frame rate to 60 once at Start; Update does nothing.
 */
using UnityEngine;

public class FPS : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Application.targetFrameRate = 60;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
