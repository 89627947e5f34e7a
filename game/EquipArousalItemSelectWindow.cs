/*
 * Holds serialized label references for an item-selection window: the two title labels, the item
 * list, the selected item and its info, and two button labels.
 */
using UnityEngine;

public class EquipArousalItemSelectWindow : MonoBehaviour {
	/** UI部品 **/
	/*********/
	//左上アイテム一覧
	//右上武具名
	[SerializeField] private UILabel m_LeftTileLabel; 
	[SerializeField] private UILabel m_RightTileLabel;
	//アイテム一覧
	[SerializeField] private UILabel m_ItemList;
	//選択されたアイテム
	[SerializeField] private UILabel m_SelectItem;
	//選択されたアイテム
	[SerializeField] private UILabel m_SelectItemInfoLebel;
	//親密度アップ
	[SerializeField] private UILabel m_LeftButtonLabel;
	//ビンゴカード解放
	[SerializeField] private UILabel m_RightButtonLabel;
}
