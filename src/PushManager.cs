/*
 * Returns true when the system language is simplified, traditional or plain Chinese, letting
 * callers pick Chinese or English text.
 */
using UnityEngine;
using System;

public class PushManager : MonoBehaviour
{
    public static bool ReadLanguage()
    {
        string language = Application.systemLanguage.ToString();
        if (language.CompareTo("ChineseSimplified") == 0 || language.CompareTo("ChineseTraditional") == 0 || language.CompareTo("Chinese") == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
