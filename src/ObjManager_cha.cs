/*
 * Holds a static Instance that Awake sets to the last copy to wake, with no other state or
 * behavior.
 */
using UnityEngine;
public class ObjManager_cha : MonoBehaviour {
    private static ObjManager_cha instance;
    public static ObjManager_cha Instance {
        get {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
    }
}
