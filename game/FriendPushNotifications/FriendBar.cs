/*
 * One selectable row in the friend list. Assigning MetaData fills the name, level, id and number
 * labels from a BarMetaData. Setting IsSelected also switches the indent, so a selected row shows
 * its selection number.
 */
using UnityEngine;

namespace FriendPushNotifications
{
    /// <summary>
    /// フレンドBar
    /// </summary>
    public class FriendBar : HighlightBarBase
    {
        /// <summary>名前を表すラベル</summary>
        [SerializeField]
        private UILabel m_name_label;
        /// <summary>レベルを表すラベル</summary>
        [SerializeField]
        private UILabel m_level_label;
        /// <summary>IDを表すラベル</summary>
        [SerializeField]
        private UILabel m_id_label;
        /// <summary>選択時のインデント</summary>
        [SerializeField]
        private BarNameIndent m_indent;
        /// <summary>Barオブジェクトデータ</summary>
        private BarMetaData m_meta_data;

        /// <summary>
        /// インデント
        /// </summary>
        protected BarNameIndent indent
        {
            get { return m_indent; }
        }

        protected BarMetaData meta_data
        {
            get { return m_meta_data; }
        }

        /// <summary>Barオブジェクトデータ</summary>
        public override object MetaData
        {
            get { return m_meta_data; }
            set
            {
                // The cast throws if the value is another type; the index shown comes from the
                // same shared object that FriendBarCommand renumbers.
                m_meta_data = (BarMetaData)value;
                m_name_label.text = m_meta_data.name;
                // Level and id are inserted into format strings from the string table rather than
                // shown raw.
                m_level_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_BAR_LEVEL_LABEL), m_meta_data.level);
                m_id_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_BAR_ID_LABEL), m_meta_data.id);
                m_indent.SetIndexText(m_meta_data.index);
            }
        }

        /// <summary>選択状態</summary>
        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                base.IsSelected = value;
                // Keeps the indent and the number label in step with the selection state.
                m_indent.SetIndentEnabled(value);
            }
        }

        /// <summary>
        /// Data for one row; the same instance is held by the bar list and by the selected list, so
        /// a change to index on it is seen by both.
        /// </summary>
        public class BarMetaData
        {
            /// <summary>名前</summary>
            public string name;
            /// <summary>レベル</summary>
            public int level;
            /// <summary>ID</summary>
            public int id;
            /// <summary>設定する際のインデックス</summary>
            public int index;
        }
    }
}
