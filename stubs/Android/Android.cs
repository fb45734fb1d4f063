// Stand-in for the Android side that the game reaches through AndroidJavaClass and AndroidJavaObject:
// the Unity player's current activity and the ad SDK "com.jf.ads.ADsManager". Java classes map to the
// C# classes below and are called by method name. The SDK answers through UnitySendMessage, delivered
// on the game loop to ADCallback on the object named AndroidCallBack, as Android does. No ad is ever
// available unless a test's own call (MakeRewardAdAvailable, MakeInterstitialAvailable) makes one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object peer;
        internal Type javaClass;
        internal AndroidJavaObject(object peer, Type javaClass) { this.peer = peer; this.javaClass = javaClass; }

        static readonly Dictionary<string, Type> classes = new Dictionary<string, Type>
        {
            ["com.unity3d.player.UnityPlayer"] = typeof(UnityPlayer),
            ["com.jf.ads.ADsManager"] = typeof(ADsManager),
        };

        internal static Type ClassFor(string name) =>
            classes.TryGetValue(name, out var t) ? t : throw new Exception("java.lang.ClassNotFoundException: " + name);

        internal static object Wrap(object value) => value == null || value.GetType().IsPrimitive || value is string ? value : new AndroidJavaObject(value, value.GetType());

        protected object Invoke(object instance, string method, object[] args)
        {
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var m = javaClass.GetMethods(flags).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length)
                ?? throw new Exception($"java.lang.NoSuchMethodError: no method {method} in {javaClass.Name}");
            return Wrap(m.Invoke(instance, args.Select(a => a is AndroidJavaObject o ? o.peer : a).ToArray()));
        }

        public void Call(string methodName, params object[] args) => Invoke(peer, methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)Invoke(peer, methodName, args);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, ClassFor(className)) { }
        public T CallStatic<T>(string methodName, params object[] args) => (T)Invoke(null, methodName, args);
        public T GetStatic<T>(string fieldName) => (T)Wrap(javaClass.GetField(fieldName).GetValue(null));
    }
}

namespace Android
{
    public class Context { }

    public class Activity : Context
    {
        public Context getApplicationContext() => app;
        readonly Context app = new Context();
    }

    public static class UnityPlayer
    {
        public static Activity currentActivity = new Activity();

        /// <summary>Delivers a message to a method of a named game object on the game loop.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message) =>
            UnityEngine.Engine.context.Post(_ => UnityEngine.GameObject.Find(objectName)?.SendMessage(methodName, message), null);
    }

    public class ADsManager
    {
        static ADsManager instance;
        static int rewardAds, interstitials;

        /// <summary>For tests: the network has filled one rewarded video or one interstitial.</summary>
        public static void MakeRewardAdAvailable() => rewardAds++;
        public static void MakeInterstitialAvailable() => interstitials++;
        internal static void Reset() { rewardAds = interstitials = 0; }

        static void Send(params string[] messages)
        {
            foreach (var m in messages) UnityPlayer.UnitySendMessage("AndroidCallBack", "ADCallback", m);
        }

        public static ADsManager getInstance() => instance ??= new ADsManager();
        public void initSDK(Activity activity) => Send("INIT_SUCCEED");
        public bool hasRewardAd() => rewardAds > 0;
        public bool HasInterstitial() => interstitials > 0;
        public void LoadSplash() => Send("SPLASH_REQUEST", "SPLASH_FAILED");
        public void ShowBanner() => Send("BANNER_FAILED");
        public void HideBanner() { }

        public void showRewardAd(Activity activity)
        {
            if (rewardAds == 0) { Send("REWARD_PLAY_ERROR"); return; }
            rewardAds--;
            Send("REWARD_OPEN", "REWARD_COMPLETE", "REWARD_CLOSE");
        }

        public void ShowInterstitial()
        {
            if (interstitials == 0) { Send("INTERSTITIAL_FAILED"); return; }
            interstitials--;
            Send("INTERSTITIAL_OPEN", "INTERSTITIAL_CLOSE");
        }
    }
}
