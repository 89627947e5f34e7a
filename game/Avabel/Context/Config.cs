/*
 * Launch settings of the client: the steps of a launch that are logged to the server
 * (LaunchState), and the application's own flags kept on the device (application, PlayerPrefs
 * "Config_isInheriting": the account transfer offer has been handled once).
 */
using UnityEngine;

namespace Avabel.Context
{
    public static class Config
    {
        public enum LaunchState
        {
            TitleDisp,
            FinishLoading,
        }

        public class Application
        {
            const string INHERITING_KEY = "Config_isInheriting";

            public bool isInheriting
            {
                get { return PlayerPrefs.GetInt(INHERITING_KEY, 0) != 0; }
                set
                {
                    PlayerPrefs.SetInt(INHERITING_KEY, value ? 1 : 0);
                    PlayerPrefs.Save();
                }
            }
        }

        public static readonly Application application = new Application();
    }
}
