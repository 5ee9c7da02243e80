/*
 * Shares three assigned prefabs through a static Instance that Awake sets to the copy that ran it.
 */
using UnityEngine;

public class PSManager : MonoBehaviour
{
    public GameObject DestroyPS;
    public GameObject LevelUp;
    public GameObject LevelPass;

    private static PSManager instance;
    public static PSManager Instance {
        get {
            return instance; } }

    void Awake()
    {
        instance = this;
    }
}
