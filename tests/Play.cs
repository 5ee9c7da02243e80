using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does and drives it with the example's commands.
static class Play
{
    // A new player, with these PlayerPrefs stored before the start.
    public static void Start(params (string key, object value)[] prefs)
    {
        Host.Reset();
        Host.Errors.Clear();
        Host.Prefs.Clear();
        foreach (var (key, value) in prefs) Host.Prefs[key] = value;
        TimerCreater.IsHaveUsed = false;
        // The scripts' time service is not reached: a closed local port, unless a test points it elsewhere.
        if (System.Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT") == null)
            System.Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", "http://127.0.0.1:9");
        Program.Start();
    }


    public static string Do(params string[] commands) => string.Concat(commands.Select(Program.Command));

    // Runs frames of a tenth of a second.
    public static void Wait(float seconds) => Host.Run(seconds, 0.1f);

    public static GameObject Find(string path, bool includeInactive = false) => Host.Find(path, includeInactive);
    public static string Text(string path) => Find(path).GetComponent<Text>().text;
    public static int Int(string key) => PlayerPrefs.GetInt(key);
    public static string Gold => PlayerPrefs.GetString("Gold", "1000");
}
