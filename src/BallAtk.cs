/*
 * Stores an attack value on a ball, public to scripts but hidden in the Inspector.
 */
using UnityEngine;

public class BallAtk : MonoBehaviour
{
    [HideInInspector]
    public float atk;
}
