/*
 * Sort and filter screen of the item lists. It edits a copy of the list's settings: the sort
 * button steps through the sort kinds, the category buttons switch an item category on or off,
 * the all-on button turns every category on, and the name input (CreateNameSearch) keeps only
 * items whose name contains the text. OK hands the edited settings to the callback; close and
 * the back key hand back the settings it was given. The window then destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSortFilterWindow : UiPanelControl
{
	/// <summary>
	/// Prefab path, under the UI root, that Create instantiates.
	/// </summary>
	public const string kResourcePath = "ui/Common/ItemSortFilterWindow";

	/// <summary>並び順と絞り込みの設定</summary>
	public class SortFilterSettings
	{
		/// <summary>並び順</summary>
		public SortFilterUtil.SortKind SortMode = SortFilterUtil.SortKind.OLDER;
		/// <summary>名前の検索文字（空なら全て）</summary>
		public string searchName = string.Empty;
		/// <summary>表示しないアイテム種別</summary>
		public HashSet<int> disabledItemSubKinds = new HashSet<int>();

		/// <summary>全ての種別を表示にする</summary>
		public void SetFilterAllON()
		{
			// Clearing the set turns every category on, because a category is shown unless its
			// number is in the set.
			disabledItemSubKinds.Clear();
		}

		/// <summary>このアイテムが絞り込みを通るか</summary>
		public bool isEnableItemKindFilter(ItemElement element)
		{
			// A null element never passes, and a category in the disabled set hides the item
			// before the name is looked at.
			if (element == null || disabledItemSubKinds.Contains(element.ItemSubKindId))
			{
				return false;
			}
			// An empty searchName keeps every item; otherwise the name must contain it as an
			// ordinal, case-sensitive substring, so "Sword" keeps "Iron Sword" and drops "iron
			// sword", and a null name fails.
			return string.IsNullOrEmpty(searchName) || (element.jpName != null && element.jpName.Contains(searchName));
		}

		public SortFilterSettings Clone()
		{
			// MemberwiseClone copies SortMode and searchName, but it would share the set, so the
			// next line gives the copy a set of its own and edits to it leave the original alone.
			SortFilterSettings clone = (SortFilterSettings)MemberwiseClone();
			clone.disabledItemSubKinds = new HashSet<int>(disabledItemSubKinds);
			return clone;
		}
	}

	[SerializeField]
	UILabel m_SortButtonLabel;
	[SerializeField]
	UILabel m_AllOnButtonLabel;
	[SerializeField]
	UILabel m_OkButtonLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	InputCheck m_NameInput;
	[SerializeField]
	CategoryBar[] m_CategoryBars;

	/// <summary>
	/// m_Original is what close and back hand back; m_Settings is the copy that the buttons edit.
	/// </summary>
	Action<SortFilterSettings> m_Result;
	SortFilterSettings m_Original;
	SortFilterSettings m_Settings;
	SortFilterUtil.ItemSortFilterUI m_UI;

	public static ItemSortFilterWindow Create(Action<SortFilterSettings> res, SortFilterSettings settings, SortFilterUtil.ItemSortFilterUI ui = SortFilterUtil.ItemSortFilterUI.None)
	{
		ItemSortFilterWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<ItemSortFilterWindow>();
		window.m_Result = res;
		window.m_UI = ui;
		// A null settings becomes the defaults, so m_Original is never null.
		window.m_Original = settings ?? new SortFilterSettings();
		window.m_Settings = window.m_Original.Clone();
		// The name input starts hidden; only CreateNameSearch shows it, and OK reads its text only
		// while it is shown.
		window.m_NameInput.gameObject.SetActive(false);
		window.UpdateView();
		return window;
	}

	/// <summary>名前検索つきで開く</summary>
	public static ItemSortFilterWindow CreateNameSearch(Action<SortFilterSettings> res, SortFilterSettings settings, SortFilterUtil.ItemSortFilterUI ui)
	{
		ItemSortFilterWindow window = Create(res, settings, ui);
		window.m_NameInput.gameObject.SetActive(true);
		window.m_NameInput.text = window.m_Settings.searchName;
		// The focus list is rebuilt, because the name input now shown joins it at the top.
		window.UpdateFocus();
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToAllChild(gameObject);
		for (int i = 0; i < m_CategoryBars.Length; ++i)
		{
			// Each bar's CategoryNo is its array index, which is the number stored in
			// disabledItemSubKinds.
			m_CategoryBars[i].CategoryNo = i;
			m_CategoryBars[i].eventReceiver = gameObject;
			// OnCategorySelect is reached by this name, so renaming that method would disconnect
			// the bars.
			m_CategoryBars[i].callWhenSelected = "OnCategorySelect";
		}
		m_AllOnButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ItemSubKind_Other);
		m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE_WINDOW);
	}

	void Start()
	{
		UpdateFocus();
	}

	void UpdateView()
	{
		m_SortButtonLabel.text = m_Settings.SortMode.ToString();
		foreach (CategoryBar bar in m_CategoryBars)
		{
			// Grey marks a disabled category and white an enabled one.
			bar.UILableColor = m_Settings.disabledItemSubKinds.Contains(bar.CategoryNo) ? Color.gray : Color.white;
		}
	}

	void UpdateFocus()
	{
		List<GameObject> objects = new List<GameObject>();
		if (m_NameInput.gameObject.activeSelf)
		{
			objects.Add(m_NameInput.gameObject);
		}
		objects.Add(m_SortButtonLabel.transform.parent.gameObject);
		foreach (CategoryBar bar in m_CategoryBars)
		{
			objects.Add(bar.gameObject);
		}
		objects.Add(m_AllOnButtonLabel.transform.parent.gameObject);
		objects.Add(m_OkButtonLabel.transform.parent.gameObject);
		objects.Add(m_CloseButtonLabel.transform.parent.gameObject);
		// Any earlier focus component is destroyed at once, so UpdateFocus running twice (from
		// CreateNameSearch and from Start) leaves just one.
		UIFocusableComponent focus = GetComponentInChildren<UIFocusableComponent>();
		if (focus != null)
		{
			DestroyImmediate(focus.gameObject);
		}
		UIFocusableComponent.CreateAndSetFocus(objects.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	// カテゴリの表示を切り替える
	void OnCategorySelect(CategoryBar bar)
	{
		// Remove returns false when the number is absent, so each click toggles: a present number
		// is removed and an absent one is added.
		if (!m_Settings.disabledItemSubKinds.Remove(bar.CategoryNo))
		{
			m_Settings.disabledItemSubKinds.Add(bar.CategoryNo);
		}
		UpdateView();
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_SortButtonLabel.transform.parent.gameObject)
		{
			int count = Enum.GetValues(typeof(SortFilterUtil.SortKind)).Length;
			// Steps to the next sort kind and wraps around; with 3 kinds, value 2 becomes (2+1)%3
			// = 0. This relies on the enum values running from 0 to count-1.
			m_Settings.SortMode = (SortFilterUtil.SortKind)(((int)m_Settings.SortMode + 1) % count);
			UpdateView();
		}
		else if (component == m_AllOnButtonLabel.transform.parent.gameObject)
		{
			m_Settings.SetFilterAllON();
			UpdateView();
		}
		else if (component == m_OkButtonLabel.transform.parent.gameObject)
		{
			// The typed text is taken only while the name input is shown; otherwise searchName
			// keeps its value.
			m_Settings.searchName = m_NameInput.gameObject.activeSelf ? m_NameInput.text : m_Settings.searchName;
			Finish(m_Settings);
		}
		else if (component == m_CloseButtonLabel.transform.parent.gameObject)
		{
			// Close hands back the untouched original, so every edit is dropped.
			Finish(m_Original);
		}
	}

	public override void OnBackKey()
	{
		Finish(m_Original);
	}

	void Finish(SortFilterSettings settings)
	{
		// The callback is optional; the window is destroyed after it either way, so each window
		// answers once.
		if (m_Result != null)
		{
			m_Result(settings);
		}
		Destroy(gameObject);
	}
}
