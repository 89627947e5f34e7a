/*
 * The outside services the client talks to, each a component on one persistent object that is
 * made on first use: sign-in (AuthManager), push notifications, the install attribution
 * (AppsFlyerService), invitation links (FirebaseDynamicLinkService) and crash reports
 * (SmartBeatService).
 */
using UnityEngine;

namespace Avabel
{
    public static class Services
    {
        static GameObject s_Root;

        static T Get<T>() where T : Component
        {
            if (s_Root == null)
            {
                s_Root = new GameObject("Services");
                Object.DontDestroyOnLoad(s_Root);
            }
            T component = s_Root.GetComponent<T>();
            if (component == null)
            {
                component = s_Root.AddComponent<T>();
            }
            return component;
        }

        public static auth.AuthManager alvotoAuthService
        {
            get { return Get<auth.AuthManager>(); }
        }

        public static com.garnorex.push.AlvotoPushService alvotoPushService
        {
            get { return Get<com.garnorex.push.AlvotoPushService>(); }
        }

        public static AppsFlyerService appsFlyerService
        {
            get { return Get<AppsFlyerService>(); }
        }

        public static FirebaseDynamicLinkService firebaseDynamicLinkService
        {
            get { return Get<FirebaseDynamicLinkService>(); }
        }

        public static SmartBeatService smartBeatService
        {
            get { return Get<SmartBeatService>(); }
        }
    }
}
