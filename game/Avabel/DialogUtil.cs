/*
 * Dialogs shared by the start-up screens: ApplicationCloseDialog tells the player the application
 * has to restart, then ends it.
 */
using System.Collections;
using UnityEngine;

namespace Avabel
{
    public static class DialogUtil
    {
        public static IEnumerator ApplicationCloseDialog()
        {
            yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, true);
            Application.Quit();
        }
    }
}
