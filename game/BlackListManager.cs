/*
 * The player's black list. The listed characters (read from the server once, on first use) and
 * the seats of listed characters on the field are kept for everyone to ask (Contains); whether
 * listed characters are hidden on the field follows the option. The report screen (prefab
 * "ui/BlackList/BlackListManager") sends a report on a character after the player confirms it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackListManager : MonoBehaviour
{
    static readonly HashSet<int> s_BlackList = new HashSet<int>();
    static bool s_Loaded;

    /// <summary>Seats on the field taken by listed characters.</summary>
    public static readonly List<SeatNo> BlackListSeatNos = new List<SeatNo>();

    /// <summary>Listed characters are hidden on the field.</summary>
    public static bool isBlackListRegistDispSettingField = true;

    static void EnsureLoaded()
    {
        if (s_Loaded || NetManager.inst == null)
        {
            return;
        }
        s_Loaded = true;
        CommonUtilBase.StartCoroutine(LoadTask());
    }

    static IEnumerator LoadTask()
    {
        yield return CommonApi.BlackListGetStart(list =>
        {
            s_BlackList.Clear();
            if (list != null)
            {
                foreach (BlackListElement element in list)
                {
                    s_BlackList.Add(element.charactor_no);
                }
            }
        });
    }

    public static bool Contains(int charaNo)
    {
        EnsureLoaded();
        return s_BlackList.Contains(charaNo);
    }

    public static bool NotContains(int charaNo)
    {
        return !Contains(charaNo);
    }

    /// <summary>Asks the player to confirm, then reports charaNo for message; window is the detail window to close afterwards.</summary>
    public void OpenReport(int charaNo, string message, string charaName, GameObject window)
    {
        StartCoroutine(ReportTask(charaNo, message, charaName, window));
    }

    IEnumerator ReportTask(int charaNo, string message, string charaName, GameObject window)
    {
        bool yes = false;
        yield return CommonApiBase.YesNoDialogTask(res => yes = res, charaName, message, true);
        if (yes)
        {
            ServerApiResult result = ServerApiResult.Success;
            yield return CommonApi.BlackReportStart(res => result = res, charaNo, charaName, message);
            yield return CommonApiBase.MessageBoxTask(null, charaName,
                result == ServerApiResult.Success ? StringTable.SystemUI1 : StringTable.SystemUI13, true);
        }
        if (window != null)
        {
            Destroy(window);
        }
        Destroy(gameObject);
    }
}
