/*
 * The simple debug menu that CommonApi.CreateDebugMenu makes. Its OnGUI pass draws a row of page
 * buttons, one per debug panel, and Close; below them the chosen panel draws itself through its
 * OnGUI_Draw in a column centred on the screen. The panels are components of the menu's object, so
 * what they keep (typed numbers, their own sub-pages) stays while the menu is open. The main UI is
 * hidden while the menu is open and comes back when Close ends it.
 */
using System;
using UnityEngine;

public class SimpleDebugControl : MonoBehaviour
{
	/// <summary>Page buttons, in the order of the panels they show.</summary>
	static readonly string[] PageNames = { "ItemSearch", "EquipSet", "Defense", "PvRanking", "TotalPointRanking" };

	private Action<float, float, float, float, float>[] m_Pages;

	private int m_Page;

	void Awake()
	{
		m_Pages = new Action<float, float, float, float, float>[]
		{
			gameObject.AddComponent<ItemSearchDebug>().OnGUI_Draw,
			gameObject.AddComponent<EquipSetDebug>().OnGUI_Draw,
			gameObject.AddComponent<DefenseDebug>().OnGUI_Draw,
			gameObject.AddComponent<PvRankingDebug>().OnGUI_Draw,
			gameObject.AddComponent<TotalPointRankingEventDebug>().OnGUI_Draw,
		};
		UIManager.MainUIVisible = false;
	}

	void OnGUI()
	{
		// a button is an eighth of the screen wide, a fourteenth high, with a tenth of its width between two
		float bw = Screen.width / 8f;
		float bh = Screen.height / 14f;
		float bm = bw / 10f;

		GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, bh));
		GUILayout.BeginHorizontal();
		for (int i = 0; i < PageNames.Length; i++)
		{
			if (GUILayout.Button(PageNames[i], GUILayout.Width(bw), GUILayout.Height(bh)))
			{
				m_Page = i;
			}
		}
		if (GUILayout.Button("Close", GUILayout.Width(bw), GUILayout.Height(bh)))
		{
			UIManager.MainUIVisible = true;
			Destroy(gameObject);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

		m_Pages[m_Page](Screen.width / 2f, bw, bm, bh, bh + bm);
	}
}
