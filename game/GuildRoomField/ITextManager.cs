/*
 * Base source of farm-field texts. Every virtual property and method returns an empty string, so a
 * subclass overrides only the texts its field needs and the rest appear blank. MainWindow reads
 * item_select_text from it for the empty-plot panel's message.
 */
using UnityEngine;

namespace GuildRoomField
{
	/// <summary>
	/// ITextManagerの説明
	/// </summary>
	public class ITextManager
	{
		/// <summary>
		/// 農魔理科をとるプロパティ
		/// </summary>
		/// <value>The mightiness info.</value>
		public virtual string mightiness_info{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// 農魔理科名プロパティ
		/// </summary>
		/// <value>The mightiness name.</value>
		public virtual string mightiness_name{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// 項目選択ウィンドウのテキストプロパティ
		/// </summary>
		/// <value>The item select text.</value>
		public virtual string item_select_text{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// アイテム購入確認ウィンドウのタイトル
		/// </summary>
		/// <value>The item buy title.</value>
		public virtual string item_buy_title{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// アイテムの詳細プロパティ
		/// </summary>
		/// <value>The item detail.</value>
		public virtual string item_detail{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// カバン確認不足の時出すメッセージ
		/// </summary>
		/// <value>The item check message.</value>
		public virtual string GetItemCheckMessage(int seed_id)
		{
			// seed_id is not used in the base version. An override can use it to build a message
			// for each seed.
			return string.Empty;
		}

		/// <summary>
		/// 農産物を植えることに成功した時のメッセージ
		/// </summary>
		/// <value>The item check message.</value>
		public virtual string GetItemSetSuceesMessage(int seed_id)
		{
			// As with the bag check message, seed_id lets an override name the planted seed; the
			// base version ignores it.
			return string.Empty;
		}

		/// <summary>
		/// 畑に種を植えることに失敗した時のメッセージ
		/// </summary>
		/// <value>The item set filure message.</value>
		public virtual string item_set_filure_message{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// 所持している種がない時のエラー
		/// </summary>
		/// <value>The not item message.</value>
		public virtual string not_item_message{
			get{
				return string.Empty;
			}
		}

		/// <summary>
		/// ショートニングタイトル
		/// </summary>
		/// <value>The shortening title.</value>
		public virtual string shortening_title{
			get{
				return string.Empty;
			}
		}

	}
}
