/*
 * Debug panel that finds master item data and grants items through chat commands. OnGUI_Draw draws
 * a two-page header and delegates to Page1 or Page2. Page1 selects a single item by ID or by the
 * first name match and sends "/item id count" with a typed count. Page2 lists every name match in
 * pages of twenty, with buttons that grant one item or a full stack. Both pages share the name
 * text and Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemSearchDebug : MonoBehaviour{
	private int pageIndex = 0;
	/// <summary>
	/// Index of the last page, not a page count: the header shows pageIndexMax+1 pages and the
	/// arrows wrap inclusively.
	/// </summary>
	private const int pageIndexMax = 1;

	private string itemText = string.Empty;
	private int itemId = 0;
	private string itemIdText = string.Empty;
	private ItemElement itemEle = null;
	/// <summary>
	/// Holds the count parsed at the last grant click; itemCountText is what the field shows and is
	/// parsed again on each click.
	/// </summary>
	private int itemCount = 1;
	private string itemCountText = "1";

	private int listPageIndex = 0;
	/// <summary>
	/// Rows per list page in Page2; a row's index into foundElements is i +
	/// listPageIndex*listMaxCount.
	/// </summary>
	private const int listMaxCount = 20;

	/// <summary>
	/// Filled by Page2's name search and read by its list rows; Clear empties it.
	/// </summary>
	private List<ItemElement> foundElements = new List<ItemElement>();

	private Vector2 scrollPosition = Vector2.zero;

	public ItemSearchDebug()
	{
	}

	public void OnGUI_Draw(float cx,float bw,float bm,float bh, float wy){
		int btnMax = 4;
		Rect btnRect = new Rect (cx - (bw * btnMax + bm * (btnMax - 1)) / 2,
			wy,
			bw * 6,
			bh * 12);

		GUILayout.BeginArea (btnRect);
		GUILayout.BeginHorizontal ();

		if (GUILayout.Button ("<<", GUILayout.Width (bw), GUILayout.Height (bh))) {
			pageIndex--;
			if (pageIndex < 0) {
				pageIndex = pageIndexMax;
			}
		}

		if (GUILayout.Button ("アイテム検索\n" +
			(pageIndex + 1) + "/" + (pageIndexMax + 1), GUILayout.Width (bw * 2), GUILayout.Height (bh))) {
		}

		if (GUILayout.Button (">>", GUILayout.Width (bw), GUILayout.Height (bh))) {
			pageIndex++;
			if (pageIndex > pageIndexMax) {
				pageIndex = 0;
			}
		}

		GUILayout.EndHorizontal ();
		
		switch (pageIndex) {
		case 0:
			Page1 (cx, bw, bm, bh, wy);
			break;
		case 1:
			Page2 (cx, bw, bm, bh, wy);
			break;
		default:
			break;
		}
		
		GUILayout.EndArea ();
	}

	public void Page1(float cx,float bw,float bm,float bh, float wy){
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("ID:", GUILayout.Width (bw), GUILayout.Height (bh))) {
		}
		itemIdText = GUILayout.TextField(itemIdText, GUILayout.Width (bw), GUILayout.Height (bh));

		if (GUILayout.Button ("検索", GUILayout.Width (bw), GUILayout.Height (bh))) {
			// An unparsable ID becomes 0 and a negative one is raised to 0 before the lookup.
			if (!int.TryParse (itemIdText, out itemId)) {
				itemId = 0;
			}
			itemId = Mathf.Max (0, itemId);

			itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find (itemId);
			if (itemEle != null) {
				itemText = itemEle.jpName;
				// Only the count text is lowered to the item's maxStack, and only when the count
				// from the last grant exceeds it, e.g. last grant 99 and maxStack 10 gives "10".
				if (itemCount > itemEle.maxStack) {
					itemCountText = itemEle.maxStack.ToString ();
				}
			} else {
				itemText = string.Empty;
			}
		}

		if (GUILayout.Button ("クリア", GUILayout.Width (bw), GUILayout.Height (bh))) {
			Clear ();
		}
		GUILayout.EndHorizontal ();
		
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("名前:", GUILayout.Width (bw), GUILayout.Height (bh))) {
		}
		itemText = GUILayout.TextField(itemText, GUILayout.Width (bw), GUILayout.Height (bh));
		
		if (GUILayout.Button ("検索", GUILayout.Width (bw), GUILayout.Height (bh))) {
			// string.Contains matches case-sensitive substrings, and an empty name matches every
			// item, so the first item in the master data is selected. Only the first match is
			// used. With no match the selection and the ID text are cleared, but the typed name
			// stays.
			List<ItemElement> eles = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll (
				delegate(ItemElement item) {
					return item.jpName.Contains (itemText);
				}
			);
			if (eles.Count > 0) {
				itemEle = eles [0];
				itemIdText = itemEle.itemNo.ToString ();
				itemText = itemEle.jpName;
				if (itemCount > itemEle.maxStack) {
					itemCountText = itemEle.maxStack.ToString ();
				}
			} else {
				itemEle = null;
				itemIdText = string.Empty;
			}
		}
		
		
		GUILayout.EndHorizontal ();
		
		GUILayout.BeginHorizontal ();
		// The count field and the grant button are drawn only while an item is selected.
		if (itemEle != null) {
			if (GUILayout.Button ("個数:", GUILayout.Width (bw), GUILayout.Height (bh))) {
			}
			itemCountText = GUILayout.TextField(itemCountText, GUILayout.Width (bw), GUILayout.Height (bh));
			
			if (GUILayout.Button ("獲得", GUILayout.Width (bw), GUILayout.Height (bh))) {
				// A count that fails to parse becomes 0 and the field is reset to "0". Only
				// positive counts send the command, and here the count is not capped at maxStack.
				if (!int.TryParse (itemCountText, out itemCount)) {
					itemCount = 0;
					itemCountText = itemCount.ToString ();
				}
				if (itemCount > 0) {
					CommonApi.ChatSay (ChatType.SYSTEM, string.Format ("/item {0} {1}", itemEle.itemNo, itemCount));
				}
			}
		}
		
		GUILayout.EndHorizontal ();
	}

	public void Page2(float cx,float bw,float bm,float bh, float wy){
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("名前:", GUILayout.Width (bw), GUILayout.Height (bh))) {
		}
		itemText = GUILayout.TextField(itemText, GUILayout.Width (bw), GUILayout.Height (bh));
		
		if (GUILayout.Button ("検索", GUILayout.Width (bw), GUILayout.Height (bh))) {
			// A new search restarts at the first list page and scrolls back to the top.
			foundElements = GlobalResources.GLOBAL_RESOURCES.itemData.FindAll (
				delegate(ItemElement item) {
					return item.jpName.Contains (itemText);
				}
			);
			
			listPageIndex = 0;

			scrollPosition = Vector2.zero;
		}
		
		if (GUILayout.Button ("クリア", GUILayout.Width (bw), GUILayout.Height (bh))) {
			Clear ();
		}
		GUILayout.EndHorizontal ();
		
		// The new scrollbar styles are assigned to the shared GUI.skin, so they remain after this
		// method returns.
		GUIStyle verticalScrollbar = new GUIStyle (GUI.skin.verticalScrollbar);
		verticalScrollbar.fixedWidth = bw / 3;
		GUI.skin.verticalScrollbar = verticalScrollbar;
		
		GUIStyle verticalScrollbarThumb = new GUIStyle (GUI.skin.verticalScrollbarThumb);
		verticalScrollbarThumb.fixedWidth = verticalScrollbar.fixedWidth;
		GUI.skin.verticalScrollbarThumb = verticalScrollbarThumb;
		
		// Rows are drawn at half the button height; bh is doubled again after the scroll view so
		// the page buttons are full height.
		bh = (bh / 2);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width (bw*4.6f), GUILayout.Height (bh * 8));
		
		{
			// Integer division of count minus one, plus one, e.g. 45 matches gives 44/20+1=3 pages
			// and 40 gives 39/20+1=2; no matches gives 1 page, and the page row is hidden.
			int listPageIndexMax = (foundElements.Count - 1) / listMaxCount + 1;

			for (int i = 0; i < listMaxCount; i++) {
				GUILayout.BeginHorizontal ();
				int idx = i + listPageIndex * listMaxCount;
				// Rows past the end of foundElements draw as empty horizontal groups.
				if (idx < foundElements.Count) {
					ItemElement iEle = foundElements [idx];
					GUILayout.TextField (iEle.itemNo.ToString (), GUILayout.Width (bw), GUILayout.Height (bh));
					GUILayout.TextField (iEle.jpName, GUILayout.Width (bw), GUILayout.Height (bh));
					
					if (GUILayout.Button ("１コ獲得", GUILayout.Width (bw), GUILayout.Height (bh))) {
						// Sends the command without a count; the requested stack size is
						// iEle.maxStack.
						CommonApi.ChatSay (ChatType.SYSTEM, string.Format ("/item {0}", iEle.itemNo));
					}
					if (GUILayout.Button ("最大数獲得", GUILayout.Width (bw), GUILayout.Height (bh))) {
						CommonApi.ChatSay (ChatType.SYSTEM, string.Format ("/item {0} {1}", iEle.itemNo,iEle.maxStack));
					}
				}
				
				GUILayout.EndHorizontal ();
			}
			
			GUILayout.EndScrollView ();

			bh = (bh * 2);

			if(listPageIndexMax > 1){
				GUILayout.BeginHorizontal ();
				if (GUILayout.Button ("<<", GUILayout.Width (bw), GUILayout.Height (bh))) {
					listPageIndex--;
					if (listPageIndex < 0) {
						listPageIndex = listPageIndexMax - 1;
					}
					
					// Paging resets the scroll so each page starts at its first row.
					scrollPosition = Vector2.zero;
				}
				
				if (GUILayout.Button (string.Format ("{0} / {1}", listPageIndex + 1, listPageIndexMax), GUILayout.Width (bw*2), GUILayout.Height (bh))) {
				}
				
				if (GUILayout.Button (">>", GUILayout.Width (bw), GUILayout.Height (bh))) {
					listPageIndex++;
					if (listPageIndex >= listPageIndexMax) {
						listPageIndex = 0;
					}
					
					scrollPosition = Vector2.zero;
				}
				
				GUILayout.EndHorizontal ();
			}
		}
	}

	/// <summary>
	/// Resets the search results, the selection, the ID and the name. itemCount returns to 1, but
	/// itemCountText keeps its last value.
	/// </summary>
	private void Clear(){
		foundElements.Clear();
		listPageIndex = 0;
		
		itemText = string.Empty;
		itemEle = null;
		
		itemCount = 1;
		itemId = 0;
		itemIdText = string.Empty;
	}
}
