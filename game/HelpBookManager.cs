/*
 * Keeps one release state per help number (NON, NEW or RELEASE) in a dictionary that lives for the
 * whole session. The states are saved in PlayerPrefs under HelpBook as comma-separated
 * number:state pairs. Awake registers the single instance and loads the states, moving older
 * per-index Help keys over on first run and adding entries for topics that are new in the help
 * data. HelpUpdateMessage moves a topic from NON to NEW, HelpBookExec moves it from NEW to
 * RELEASE, and the AllOff and AllOn methods rebuild every entry.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class HelpBookManager : MonoBehaviour
{
		public enum HelpUIReleaseCategory
		{
				Control = 1,
				Equip = 2,
				Status = 4,
				Skill = 5,
				Shortcut = 6,
				Party = 7,
				Friend = 8,
				Guild = 9,
				JobChange = 13
		}
		
    /// <summary>
    /// Saved as its integer value, so changing these numbers would misread existing saved data.
    /// </summary>
    public enum ReleaseState : byte
    {
        NON = 0, // <解放されてない
        NEW = 1, // <新規解放された
        RELEASE = 2  // <解放
    }

    private CompactDictionary<byte, ReleaseState> m_HelpFlagDict;
    public CompactDictionary<byte, ReleaseState> HelpFlagDict
    {
        get { return m_HelpFlagDict; }
    }

    public static HelpBookManager m_inst;

    private void Awake()
    {
        // The static instance is reassigned on every Awake, and DontDestroyOnLoad keeps it and its
        // dictionary across scene loads.
        m_inst = this;
        DontDestroyOnLoad(this.gameObject);

        m_HelpFlagDict = new CompactDictionary<byte, ReleaseState>();
        HelpFlagLoad();
    }

    /// <summary>
    /// Hides the main UI while the help book is open. The close callback shows it again and sets
    /// invalidGamePlay to false.
    /// </summary>
    public HelpBookExec Create()
    {
        var result = HelpBookExec.Create( (res) => 
        { 
          UIManager.MainUIVisible = true; 
          SceneManager.invalidGamePlay = false;
        });

        UIManager.MainUIVisible = false;

        return result;
    }

    private static Action<bool> hwe;

    public void HelpUpdateMessage(byte no)
    {
        // Unknown numbers are ignored, and only a NON topic raises the notice, so repeated calls
        // for one number show it once.
        if( m_HelpFlagDict.ContainsKey(no) == false ) return;

        var helpFlag = m_HelpFlagDict[no];
        if( helpFlag == ReleaseState.NON )
        {
            var message = StringTable.GetStringTable(StringTable.TableData.WINMSG_NEW_HELP_INFO)
              + "\n" + StringTable.GetStringTable(StringTable.TableData.SEV_HELP_GUIDE);
            TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(message, ApplyMessage.TYPE.HELP));

            HelpFlagSave(no, ReleaseState.NEW);
        }
    }

    public void HelpFlagSave(byte help_no, ReleaseState state)
    {
        // Only numbers already in the dictionary are updated. An unknown number changes nothing,
        // but the whole dictionary is still written out.
        if( m_HelpFlagDict.ContainsKey(help_no) == true )
        {
            m_HelpFlagDict[help_no] = state;
        }

        string str = string.Empty;
        foreach (var pair in m_HelpFlagDict.GetEnumerable())
        {
            // Example: states {3: NEW, 5: RELEASE} produce "3:1,5:2,".
            str += pair.Key + ":" + (int)pair.Value + ",";
        }

        if( str.EndsWith(",") )
        {
            str.Remove(str.Length - 1);
        }

        PlayerPrefs.SetString("HelpBook", str);
    }

    private void HelpFlagLoad()
    {
        var helpBookData = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;

        // Without help data nothing is read, and the dictionary stays empty for the session.
        if( helpBookData == null || helpBookData.Length == 0 )
        {
            return;
        }

        var helpStr = PlayerPrefs.GetString("HelpBook", string.Empty);

        if( helpStr == string.Empty )
        { // ヘルプに関するセーブデータ未作成
          // 過去のセーブデータから有効なデータを移行する

            bool isExist = PlayerPrefs.HasKey("Help0");

            // Older data kept one int per topic under Help plus the array index, and it is read
            // only when Help0 exists. A released topic whose old value is 0 becomes NEW; for
            // example, a released topic at index 4 with Help4 = 0 is saved as 1.
            for (int i = 0; i < helpBookData.Length; i++)
            {
                int stateValue = isExist ? PlayerPrefs.GetInt("Help" + i.ToString()) : 0;

                if (helpBookData[i].released && stateValue == 0)
                {
                    stateValue = 1;
                }

                helpStr += helpBookData[i].helpNo + ":" + stateValue + ",";
                m_HelpFlagDict.Add(helpBookData[i].helpNo, (ReleaseState)stateValue);
                // Old keys are removed once copied, so this step runs only while HelpBook is still
                // empty.
                if( isExist == true ) PlayerPrefs.DeleteKey("Help" + i.ToString());
            }

            if( helpStr.EndsWith(",") )
            {
                helpStr.Remove(helpStr.Length - 1);
            }

            PlayerPrefs.SetString("HelpBook", helpStr);
        }
        else
        { // ヘルプに関するセーブデータ作成済み

            string[] pairs = helpStr.Split(new char[]{','} );
            foreach(var pairText in pairs)
            {
                // Empty pieces, such as the one after a trailing comma, are skipped.
                if(pairText == null || pairText.Length <= 0)
                {
                    continue;
                }

                var pair = pairText.Split(new char[]{ ':' } );
                // Each piece needs a number and a state separated by a colon. A number that does
                // not fit in a byte makes parsing throw.
                m_HelpFlagDict.Add(byte.Parse(pair[0]), (ReleaseState)int.Parse(pair[1]));
            }

            // 設置されているかどうか
            bool fileChange = false;
            // Topics added to the help data since the save get an entry, NEW if released and NON
            // otherwise. The string is rewritten only when at least one entry was added.
            foreach(var ele in helpBookData)
            {
              if( m_HelpFlagDict.ContainsKey(ele.helpNo) == false )
              {
                  ReleaseState state = ele.released ? ReleaseState.NEW : ReleaseState.NON;
                  m_HelpFlagDict.Add(ele.helpNo, state);
                  helpStr += ele.helpNo + ":" + (int)state + ",";
                  fileChange = true;
              }
            }

            if( fileChange )
            { // ファイルに変更を記録
              PlayerPrefs.SetString("HelpBook", helpStr);
            }
        }
    }

    public void HelpBookAllOff()
    {
        var helpBookData = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;
        string helpStr = string.Empty;

        m_HelpFlagDict.Clear();
        foreach (var el in helpBookData)
        {
            // Released topics become RELEASE, which clears every NEW mark. Unreleased topics
            // return to NON and can raise the notice again.
            var state = el.released ? ReleaseState.RELEASE : ReleaseState.NON;
            helpStr += el.helpNo + ":" + (int)state + ",";
            m_HelpFlagDict.Add(el.helpNo, state);
        }

        if( helpStr.EndsWith(",") )
        {
            helpStr.Remove(helpStr.Length - 1);
        }

        PlayerPrefs.SetString("HelpBook", helpStr);
    }

    public void HelpBookAllOn()
    {
        var helpBookData = GlobalResources.GLOBAL_RESOURCES.helpBookData.elements;
        string helpStr = string.Empty;

        m_HelpFlagDict.Clear();
        foreach(var el in helpBookData)
        {
            // Every topic becomes RELEASE, released or not, with no NEW marks.
            helpStr += el.helpNo + ":" + (int)ReleaseState.RELEASE + ",";
            m_HelpFlagDict.Add(el.helpNo, ReleaseState.RELEASE);
        }

        if( helpStr.EndsWith(",") )
        {
            helpStr.Remove(helpStr.Length - 1);
        }

        PlayerPrefs.SetString("HelpBook", helpStr);
    }
}
