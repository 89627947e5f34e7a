/*
 * Wraps the auth object held by Services in static calls. Each call starts a coroutine on that
 * object and reports back through a callback. Login starts Auth and waits until the done or failed
 * flag is set. Token refresh and the two SMS webviews store the callback's answer in a nullable
 * local and wait until it is filled. Initialize passes the endpoints, app ID, country and language
 * in one call.
 */
using System.Collections;
using UnityEngine;
using auth;

namespace Avabel.Context
{
    public static class AlvotoAuthService
    {
        public static string garnorexID { get { return Services.alvotoAuthService.UUID; } }
        public static string garnorexToken { get { return Services.alvotoAuthService.AuthToken; } }
        public static bool isGarnorexAccountLongin { get { return false; } }

        /// <summary>
        /// 初期化
        /// </summary>
        public static Coroutine Initialize(string countryCode, string langCode)
        {
            // StartCoroutine runs on the auth object's MonoBehaviour, so callers can yield on the
            // returned Coroutine, and it stops if that object is disabled or destroyed.
            return Services.alvotoAuthService.StartCoroutine(InitializeInitialize(countryCode, langCode));
        }

        /// <summary>
        /// 認証
        /// </summary>
        /// <param name="dest">結果を伝える</param>
        public static Coroutine Login(System.Action<string, bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(LoginInternal(dest));
        }

        /// <summary>
        /// アクセストークンのリフレッシュを行う
        /// </summary>
        /// <param name="dest">リフレッシュ処理の結果</param>
        public static Coroutine RefreshToken(System.Action<bool> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(RefreshTokenInternal(dest));
        }

        /// <summary>
        /// 電話番号認証画面を表示する
        /// </summary>
        /// <param name="dest">リスタートフラグを伝える</param>
        public static Coroutine CallingAccount(System.Action<AuthManager.AuthResultCode> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(CallingAccountInternal(dest));
        }

        /// <summary>
        /// 電話番号認証画面を表示する
        /// </summary>
        /// <param name="dest">リスタートフラグを伝える</param>
        public static Coroutine RegisterAccount(System.Action<AuthManager.AuthResultCode> dest)
        {
            return Services.alvotoAuthService.StartCoroutine(RegisterAccountInternal(dest));
        }

        #region Internal
        private static IEnumerator InitializeInitialize(string countryCode, string langCode)
        {
            Services.alvotoAuthService.Initialize("https://auth.example/", "https://common.example/", "YOUR_APP_ID", countryCode, langCode, false);
            // Initialize runs synchronously inside StartCoroutine, so this coroutine has already
            // finished by the time its handle is returned.
            yield break;
        }

        private static IEnumerator LoginInternal(System.Action<string, bool> dest)
        {
            Services.alvotoAuthService.Auth();

            // Checked every frame. The wait ends as soon as either flag is set, so a failure ends
            // it just as success does.
            yield return new WaitUntil(() =>
            {
                return Services.alvotoAuthService.IsDone || Services.alvotoAuthService.IsFailed;
            });

            // IsFailed, not the error code, tells the caller whether login failed. dest is called
            // without a null check here and in token refresh, so a null callback throws after the
            // wait.
            dest(Services.alvotoAuthService.ErrorCode, Services.alvotoAuthService.IsFailed);
        }

        private static IEnumerator RefreshTokenInternal(System.Action<bool> dest)
        {
            // Nullable, so a pending reply (null) stays distinct from a failed refresh (false).
            // The wait below ends only after the callback has set it.
            bool? result = null;
            Services.alvotoAuthService.RefreshToken((bool res) =>
            {
                result = res;
            });

            yield return new WaitUntil(() =>
            {
                return result != null;
            });

            dest(result.Value);
        }

        private static IEnumerator CallingAccountInternal(System.Action<AuthManager.AuthResultCode> dest)
        {
            // Holds the whole AuthResultCode from the webview, passed to dest unchanged; null
            // means no answer has arrived yet.
            AuthManager.AuthResultCode? isRestart = null;

            Services.alvotoAuthService.OpenAccountWebview(AuthManager.AuthType.SMS, AuthManager.AuthMethodType.Calling, (AuthManager.AuthResultCode _restart) =>
            {
                isRestart = _restart;
            });

            yield return new WaitUntil(() =>
            {
                return isRestart != null;
            });

            // dest may be null here, and the webview result is then discarded.
            dest?.Invoke(isRestart.Value);
        }

        private static IEnumerator RegisterAccountInternal(System.Action<AuthManager.AuthResultCode> dest)
        {
            // Same flow as the calling path; only AuthMethodType.Register differs.
            AuthManager.AuthResultCode? isRestart = null;

            Services.alvotoAuthService.OpenAccountWebview(AuthManager.AuthType.SMS, AuthManager.AuthMethodType.Register, (AuthManager.AuthResultCode _restart) =>
            {
                isRestart = _restart;
            });

            yield return new WaitUntil(() =>
            {
                return isRestart != null;
            });

            dest?.Invoke(isRestart.Value);
        }
        #endregion
    }
}
