/*
 * Opens the salon, first showing a one-time guide when LoadSalonIsFirst returns 0 and writing 1 to
 * the HairSalonIsFirst preference once the guide closes. The object destroys itself after the
 * salon closes.
 */
using UnityEngine;
using System.Collections;

public class HairSalonDialog : MonoBehaviour {
    public static HairSalonDialog Create()
    {
        return new GameObject("hairSalonDialog").AddComponent<HairSalonDialog>();
    }

    private IEnumerator Start()
    {
        bool isFirst = false;
        CommonUtilBase.CreateConnectDialog();
        if (0 == CommonApi.LoadSalonIsFirst())
        {
            isFirst = true;
        }
        CommonUtilBase.DeleteConnectDialog();

        //初回チュートリアル
        if (isFirst)
        {
            OkWindowExec okw = OkWindowExec.Create(delegate (bool res) { }, StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_FIRST_TITLE), StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_FIRST_TEXT));
            // A destroyed Unity object compares as false, so each loop waits until that window is
            // gone.
            while (okw)
                yield return null;
            PlayerPrefs.SetInt("HairSalonIsFirst", 1);
        }



        HairSalonManager mane = HairSalonManager.Create();
        while (mane)
            yield return null;
        Destroy(gameObject);
    }
}
