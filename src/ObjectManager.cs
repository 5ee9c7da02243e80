/*
 * Shares two assigned GameObjects through a static Instance that Awake sets; Instance is null
 * before any Awake runs.
 */
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    private static ObjectManager instance;
    public GameObject fiveAnima;
    public GameObject speedAnima;

    public static ObjectManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
}
