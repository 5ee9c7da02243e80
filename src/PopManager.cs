/*
 * Exposes one scene instance, set in Awake, holding two popup objects assigned in the editor.
 */
using UnityEngine;
public class PopManager : MonoBehaviour
{
    private static PopManager instance;

    public static PopManager Instance
    {
        get { return instance; }
    }

    public GameObject MergePop;
    public GameObject TrashcanPop;

    void Awake()
    {
        instance = this;
    }

}
