/*
 * A static front for the push component held by Services. Login turns the game's LanguageType into
 * the integer the push service takes and returns that service's LoginWithInitialize coroutine.
 * Each milestone method forwards either to a dedicated SDK call or to CustomEvent with a fixed
 * event number.
 */
using System.Collections;

namespace Avabel.Context
{
    public static class AlvotoPushService
    {
        private static int ToLanguageType(LanguageType type)
        {
            // Any LanguageType without a case keeps this default of 3, the same code that French
            // gets.
            var convertedType = 3;

            switch (type)
            {
                case LanguageType.English: convertedType = 1; break;
                case LanguageType.Japanese: convertedType = 2; break;
                case LanguageType.French: convertedType = 3; break;
                case LanguageType.Italian: convertedType = 4; break;
                case LanguageType.German: convertedType = 5; break;
                case LanguageType.Korean: convertedType = 6; break;
                case LanguageType.ChineseSimplified: convertedType = 7; break;
                case LanguageType.ChineseTraditional: convertedType = 8; break;
                case LanguageType.Spanish: convertedType = 9; break;
                case LanguageType.Portuguese: convertedType = 10; break;
                case LanguageType.IndonesianLanguage: convertedType = 11; break;
            }

            return convertedType;
        }

        public static string firebaseDeviceToken { get { return Services.alvotoPushService.firebaseDeviceToken; } }

        public static IEnumerator Login(string serverUrl, int serverID, LanguageType languageType, string garnorexID)
        {
            // Returns the enumerator without starting it, so nothing happens until the caller runs
            // it; for example, Japanese reaches LoginWithInitialize as 2.
            return Services.alvotoPushService.LoginWithInitialize(
                serverID,
                ToLanguageType(languageType),
                garnorexID
            );
        }

        public static void FirstLaunch()
        {
            Services.alvotoPushService.FirstLaunch();
        }

        public static void LastLogin()
        {
            Services.alvotoPushService.CustomEvent(2);
        }

        public static void Purchase()
        {
            Services.alvotoPushService.Purchase();
        }

        public static void TutorialFinish()
        {
            Services.alvotoPushService.CustomEvent(6);
        }

        public static void TowerFirstArrival()
        {
            Services.alvotoPushService.CustomEvent(7);
        }

        public static void DashQuestFinish()
        {
            Services.alvotoPushService.CustomEvent(8);
        }

        /// <summary>
        /// Forwards any event ID unchecked; the named methods above are fixed shortcuts for 2, 6, 7
        /// and 8.
        /// </summary>
        public static void CustomEvent(int eventID)
        {
            Services.alvotoPushService.CustomEvent(eventID);
        }
    }
}
