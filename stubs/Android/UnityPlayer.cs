// Stands in for the Android side of the game: the Unity player class (com.unity3d.player.UnityPlayer)
// and its current activity, the Java activity that carries the analytics calls, the toast and the
// rewarded-video ad SDK. The scripts reach it by name through AndroidJavaObject.Call.
using System;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        // As on a phone: the message reaches the GameObject on a later frame, never inside the caller.
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            UnityEngine.Host.Schedule(0f, () =>
            {
                var go = UnityEngine.GameObject.Find(gameObjectName);
                if (go != null) go.SendMessage(methodName, message);
            });
        }
    }

    public class UnityPlayerActivity
    {
        bool loading, loaded;
        string rewardId;

        public void initLog(string name, string channel, string logId)
        {
            Console.WriteLine("[android] initLog " + name + " " + channel + " " + logId);
        }

        public void setDebug(string debug)
        {
            Console.WriteLine("[android] setDebug '" + debug + "'");
        }

        public void markPoint(string points)
        {
            Console.WriteLine("[android] markPoint " + points);
        }

        public void sendDailyTaskAction(string action)
        {
            Console.WriteLine("[android] sendDailyTaskAction " + action);
        }

        public void sendAchievementTaskAction(string action, string value)
        {
            Console.WriteLine("[android] sendAchievementTaskAction " + action + " " + value);
        }

        public void showSingleToast(string text)
        {
            Console.WriteLine("[toast] " + text);
        }

        public int getOsVersion()
        {
            return 29;
        }

        public void initAdAndLoad(string appId, string appName, string rewardId)
        {
            Console.WriteLine("[ad] init " + appId + " " + appName + " " + rewardId);
            this.rewardId = rewardId;
            Load();
        }

        public bool isReady(string type)
        {
            return loaded;
        }

        public void showAd(string type)
        {
            if (!loaded)
            {
                Console.WriteLine("[ad] showAd " + type + ": nothing loaded");
                return;
            }
            Console.WriteLine("[ad] playing " + type);
            loaded = false;
            UnityPlayer.UnitySendMessage("YomobGame", "OnAdShow", type);
            UnityPlayer.UnitySendMessage("YomobGame", "OnAdClose", type);
            Load();
        }

        // A rewarded video takes about two real seconds to load; only one loads or waits at a time.
        void Load()
        {
            if (loading || loaded) return;
            loading = true;
            UnityEngine.Host.Schedule(2f, () =>
            {
                loading = false;
                loaded = true;
                Console.WriteLine("[ad] rewarded video loaded");
                UnityPlayer.UnitySendMessage("YomobGame", "OnRewardLoaded", rewardId);
            });
        }
    }
}
