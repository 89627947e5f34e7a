/// <summary>
/// ユーザー通知受信設定
/// </summary>
public class UserPushNotifyReceiveSetting
{
    /// <summary>
    /// 通知受信設定情報.
    /// </summary>
    public class ReceiveTypeInfo
    {
        /// <summary>
        /// 受信タイプ
        /// </summary>
        public int receive_type;

        /// <summary>
        /// 名称
        /// </summary>
        public string name;
    }

    /// <summary>
    /// カテゴリー種別ビット.
    /// </summary>
    /// <remarks>
    /// fetch_info からマスタにてアップされているものが正しいはず...
    /// </remarks>
    public enum ReceiveCategoryBit
    {
        /// <summary>
        /// Combined with OR: kFriend is 1 and kGuild is 2, so both together give 3.
        /// </summary>
        kGuild       = (1 << 1),
        kFriend      = (1 << 0),
    }

    //---------------------
    private ReceiveTypeInfo[] m_receive_types;

    /// <summary>
    /// 受信タイプ選択index
    /// </summary>
    private int m_select_index;


    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public UserPushNotifyReceiveSetting()
    {
        // The order is what SelectNext cycles through: both (3), guild only (2), friend only (1),
        // reject (0). Index 0 is also the fallback for unknown values.
        m_receive_types = new ReceiveTypeInfo[]
        {
            new ReceiveTypeInfo { receive_type =(int)ReceiveCategoryBit.kGuild | (int)ReceiveCategoryBit.kFriend, name = StringTable.GetStringTable(StringTable.TableData.Notify_All) },
            new ReceiveTypeInfo { receive_type =(int)ReceiveCategoryBit.kGuild,                                   name = StringTable.GetStringTable(StringTable.TableData.Notify_AlliancesOnly) },
            new ReceiveTypeInfo { receive_type =(int)ReceiveCategoryBit.kFriend,                                  name = StringTable.GetStringTable(StringTable.TableData.Notify_FriendsOnly) },
            new ReceiveTypeInfo { receive_type =(int)0,                                                           name = StringTable.GetStringTable(StringTable.TableData.Notify_Reject) },
        };

        // A new instance starts on the first entry, which allows both.
        m_select_index = 0;
    }

    /// <summary>
    /// 選択を変更
    /// </summary>
    /// <param name="receive_type"></param>
    public void SetSelectReceiveType(int receive_type)
    {
        // Matches the exact combined value, not single bits. For example, 3 finds index 0, while 4
        // matches nothing and falls back to index 0.
        var find_index = System.Array.FindIndex(m_receive_types, element => element.receive_type == receive_type);
        if (find_index < 0)
        {
            // ごくまれに選択項目外の情報が送られてきたら一旦全許可で処理
            find_index = 0;
        }

        m_select_index = find_index;
    }

    /// <summary>
    /// 選択中のオブジェクトを取得
    /// </summary>
    /// <returns></returns>
    public ReceiveTypeInfo GetSelectReceiveType()
    {
        // The index is always valid here, since it comes only from 0, a FindIndex result or the
        // modulo below.
        return m_receive_types[m_select_index];
    }

    /// <summary>
    /// 次を選択
    /// </summary>
    public void SelectNext()
    {
        // Wraps with modulo: from index 3 of four entries, (3 + 1) % 4 = 0.
        m_select_index = (m_select_index + 1) % m_receive_types.Length;
    }
}
