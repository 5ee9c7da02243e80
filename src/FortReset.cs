/*
 * Holds the TankMerge script of the attached tank; its mouse-up handler is empty.
 */
using UnityEngine;
using DG.Tweening;

public class FortReset : MonoBehaviour
{
    public TankMerge tankMerge;//挂载的车的脚本

    private void OnMouseUp()
    {
      
    }
}
