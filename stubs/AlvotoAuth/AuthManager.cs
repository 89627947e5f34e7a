// Stand-in for the publisher's account sign-in SDK (auth.AuthManager, the library that registers a
// device account with the publisher's auth server and opens its SMS account web view): no server
// is reached. It answers as a device would on its own: Auth signs in with this device's account,
// made once and kept in PlayerPrefs; a token refresh succeeds while that account exists; the SMS
// account web view cannot be opened here, so it comes back closed by the user and no account is
// carried over or registered.
using System;
using UnityEngine;

namespace auth
{
    public class AuthManager : MonoBehaviour
    {
        public enum AuthType { SMS }
        public enum AuthMethodType { Register, Calling }
        public enum AuthResultCode { ClosedByUser, ClosedByWeb, CallingSuccess }

        const string UuidKey = "AuthManager.UUID";
        const string TokenKey = "AuthManager.AuthToken";

        public string AuthUrl { get; private set; }
        public string CommonUrl { get; private set; }
        public string AppId { get; private set; }
        public string CountryCode { get; private set; }
        public string LanguageCode { get; private set; }

        public bool IsDone { get; private set; }
        public bool IsFailed { get; private set; }
        public string ErrorCode { get; private set; }
        public string UUID { get { return PlayerPrefs.GetString(UuidKey, string.Empty); } }
        public string AuthToken { get { return PlayerPrefs.GetString(TokenKey, string.Empty); } }

        public void Initialize(string authUrl, string commonUrl, string appId, string countryCode, string languageCode, bool isDebug)
        {
            AuthUrl = authUrl;
            CommonUrl = commonUrl;
            AppId = appId;
            CountryCode = countryCode;
            LanguageCode = languageCode;
        }

        /// <summary>Signs in with this device's account, making it on first use.</summary>
        public void Auth()
        {
            if (string.IsNullOrEmpty(UUID))
            {
                // an account id is 10 digits long (the game's web requests accept 10 or 11 characters)
                PlayerPrefs.SetString(UuidKey, new System.Random().Next(1000000000, int.MaxValue).ToString());
                PlayerPrefs.SetString(TokenKey, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            ErrorCode = string.Empty;
            IsFailed = false;
            IsDone = true;
        }

        public void RefreshToken(Action<bool> callback)
        {
            callback(!string.IsNullOrEmpty(UUID));
        }

        public void OpenAccountWebview(AuthType type, AuthMethodType method, Action<AuthResultCode> callback)
        {
            callback(AuthResultCode.ClosedByUser);
        }
    }
}
