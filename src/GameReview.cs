/*
 * Asks the native iOS layer for a rating prompt through the _goodGuide export. On any other
 * platform GoodGameGuide does nothing and never calls the extern.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class GameReview {
     [DllImport("__Internal", EntryPoint = "_goodGuide")]
     private static extern void _goodGuide();
    /// <summary>
    /// 好评引导调用---ios
    /// </summary>
    public static  void GoodGameGuide()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
              _goodGuide();
        }
    }
}
