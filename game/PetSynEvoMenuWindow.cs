/*
 * Lists the player's pets in pages so one can be picked to feed into (synthesis) or evolve. Init
 * filters the given pets into two lists. It drops pets with no master row or taken out by another
 * character. It keeps pets below max level for synthesis and pets with a next rank for evolution.
 * A fixed pool of bars made in Awake is refilled by UpdateBar for the current page and mode, and
 * SetMode resets paging. Choosing a bar hides this window and opens either a PetStatusWindow
 * confirmation leading to PetSynthesisMenu, or a PetEvolutionWindow. A back result shows this
 * window again, and any other result reports NONE to the caller and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static GameConstants;

/// <summary>
/// ペット合成＆進化選択ウィンドウ
/// </summary>
public class PetSynEvoMenuWindow : UiPanelControl
{
	/**********************************************
	 * ローカルクラス                             *
	 **********************************************/
	/// <summary>
	/// ウィンドウモード
	/// </summary>
	private enum MenuMode
	{
		/// <summary>
		/// The first member, so a new window's m_SelectMode starts as Synthesis.
		/// </summary>
		Synthesis,	// 合成
		Evolution,	// 進化
	}

	// ■ インスペクタ設定
	[SerializeField]
	private UILabel	m_LeftTitleLabel;		// 左側タイトルラベル
	[SerializeField]
	private UILabel	m_RightTitleLabel;		// 右側タイトルラベル
	[SerializeField]
	private UILabel	m_SynthesisButtonLabel;	// 合成ボタンラベル
	[SerializeField]
	private UILabel	m_EvolutionButtonLabel;	// 進化ボタンラベル
	[SerializeField]
	private UILabel	m_BackButtonLabel;		// 戻るボタンラベル
	[SerializeField]
	private UILabel m_TextLabel;            // テキストラベル
	[SerializeField]
	private UISprite m_SynthesisButtonBack;	// 合成ボタンの背景画像
	[SerializeField]
	private UISprite m_EvolutionButtonBack;	// 進化ボタンの背景画像
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;	// スクロールパネル
	[SerializeField]
	private BarPageControl m_BarPageCtrl;	// ページコントロール


	// ■ ローカル変数
	private List<PetBar> m_PetBarList;		// ペットバーの配列
	private GameObject	m_BarPrefab;		// ペットバーのプレハブ
	/// <summary>
	/// The unfiltered array from Create, used to build the feed candidates for synthesis.
	/// </summary>
	private PetData[] m_PetDatas;		// 所持しているペットのデータ
	private List<PetData> m_SynthesisList;	// 合成に使用できるリスト
	private List<PetData> m_EvolutionList;	// 進化に使用できるリスト
	private UIFocusableComponent m_FocusCom;	// フォーカスコンポーネント
	private Action<WindowResult> m_Result;	// 結果
	private MenuMode m_SelectMode;			// ウィンドウモード

	/// <summary>
	/// Bars per page, and also the size of the bar pool.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(153, 255, 51, 255);

	/**********************************************
	 * パブリック関数                             *
	 **********************************************/
	/// <summary>
	/// クラスの生成メソッド
	/// </summary>
	/// <param name="result">ウィンドウ結果Action</param>
	/// <param name="datas">現在のペットデータ</param>
	public static PetSynEvoMenuWindow Create(Action<WindowResult> result, PetData[] datas)
	{
		// Instantiating the prefab runs Awake first, which creates the lists and bars that Init
		// fills.
		PetSynEvoMenuWindow instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetSynEvoMenuWindow").GetComponent<PetSynEvoMenuWindow>();
		instance.Init(result, datas);
		return instance;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="result">ウィンドウ結果Action</param>
	/// <param name="datas">現在のペットデータ</param>
	private void Init(Action<WindowResult> result, PetData[] datas)
	{
		m_Result = result;
		m_PetDatas = datas;

		foreach(PetData data in datas)
		{
			PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
			if(ele == null)
			{
				continue;
			}
			// Skips pets whose taking_mode is set while being held by a character other than the
			// current field player.
			if(data.taking_mode != 0 && data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo) continue;
			
			//カウントの対象（合成に使用できない）
			if(data.st_lv < ele.max_lv)
			{
				// A pet below its master max_lv goes to the synthesis list. The same pet can
				// appear in both lists.
				m_SynthesisList.Add(data);
			}

			//カウントの対象（進化に使用できない）
			if(GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(ele) != null)
			{
				// Only pets whose master has a next-rank entry can be evolved.
				m_EvolutionList.Add(data);
			}
		}

		// Redraws with the current mode, Synthesis on first open, starting at page 1.
		SetMode(m_SelectMode);
	}


	/**********************************************
	 * MonoBehaviourコールバック関数              *
	 **********************************************/
	/// <summary>
	/// 初期化。
	/// </summary>
	protected override void Awake()
	{
		// 基底クラスの初期化
		base.Awake();

		// リスト初期化
		m_PetBarList = new List<PetBar>();

		// プレハブのロード
		m_BarPrefab = (GameObject)Resources.Load("ui/PetWindow/PetBar");

		// リスト初期化
		m_SynthesisList = new List<PetData>();
		m_EvolutionList = new List<PetData>();

		// ラベルの初期化
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynEvoTitle);
		m_SynthesisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetButtonSynthesis);
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetButtonEvolution);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemButtonBack);

		// バーの初期化
		CreateBar();

		//ページボタン更新アクションを設定。
		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			// Any page change redraws all pooled bars for the new page.
			UpdateBar();
		};

		//スクロールパネルのバータップ時アクションを設定。
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
		
        //フォーカス作成、設置
		SetFocus();
	}
	

	/// <summary>
	/// 更新処理。
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		// リスト初期化
		m_SynthesisList.Clear();
		// Same filtering as Init, but applied to a freshly fetched pet list.
		m_EvolutionList.Clear();

		yield return PetManageWindow.GetPetList(new Action<List<PetData>, PetData?>((pets, takePet) =>
		{
			foreach(PetData data in pets)
			{
				PetsElement ele = GlobalResources.GLOBAL_RESOURCES.petsData.find(data.pet_no);
				if(ele == null)
				{
					continue;
				}

				if(data.taking_mode != 0 && data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo) continue;
				
				//カウントの対象（合成に使用できない）
				if(data.st_lv < ele.max_lv)
				{
					m_SynthesisList.Add(data);
				}

				//カウントの対象（進化に使用できない）
				if(GlobalResources.GLOBAL_RESOURCES.petsData.FindNextRankPet(ele) != null)
				{
					m_EvolutionList.Add(data);
				}
			}
		}));
		
		SetMode(m_SelectMode);
	}
	
	
	/**********************************************
	 * 子のUI関係                      　         *
	 **********************************************/
	/// <summary>
	/// リストのバー作成
	/// </summary>
	private void CreateBar()
	{
		for(int index = 0; index < MAX_BAR_COUNT; index++)
		{
			// Each bar goes under the scroll panel's BarRoot and is registered with the panel so
			// bar clicks reach ClickBar.
			PetBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();

			// バーのドラッグ対応
			UIDragPanelContents dragPanel = bar.gameObject.AddComponent<UIDragPanelContents>();
			// Lets dragging on a bar scroll the panel rather than being absorbed by the bar.
			dragPanel.draggablePanel = m_ScrollBarPanel.draggablePanel;

			m_ScrollBarPanel.AddBar(bar.gameObject);
			// Starts hidden; UpdateBar shows only the bars that have data.
			bar.gameObject.SetActive(false);
			m_PetBarList.Add(bar);
		}
        m_ScrollBarPanel.BarRoot.Reposition();
    }
	
	/// <summary>
	/// バーを更新
	/// </summary>
	private void UpdateBar()
	{
		// Maps the page to list indexes. For example, page 3 covers indexes 20 to 29; with 23
		// pets, bars 0 to 2 are shown and bars 3 to 9 are hidden.
		int startIndex = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		List<PetData> petDatas = m_SelectMode == MenuMode.Synthesis ? m_SynthesisList : m_EvolutionList;
		for(int index = 0; index < MAX_BAR_COUNT; index++)
		{
			int ePos = startIndex + index;

			if(ePos < petDatas.Count)
			{
				m_PetBarList[index].gameObject.SetActive(true);
				m_PetBarList[index].PetData = petDatas[ePos];
			}
			else

			{
				m_PetBarList[index].gameObject.SetActive(false);
			}
		}

        //スクロールをリセット
        m_ScrollBarPanel.ScrollReset();
    }
	
	/// <summary>
	/// ペットバーのクリックイベント
	/// </summary>
	private void ClickBar(GameObject barObject)
	{
		// Ignores clicks that don't come from a PetBar.
		if(barObject == null)
		{
			return;
		}

		PetBar selectBar = barObject.GetComponent<PetBar>();
		if(selectBar == null)
		{
			return;
		}

        if (m_SelectMode == MenuMode.Synthesis)
        {
            SynthesisTask(selectBar);
        }
        else
        {
            // A BACK result shows this hidden window again. Any other result tells the caller NONE
            // and destroys this window.
            PetEvolutionWindow.Create(new Action<WindowResult>((WindowResult res) =>
            {
                if (res == WindowResult.BACK)
                {
                    this.gameObject.SetActive(true);
                }
                else
                {
                    m_Result(WindowResult.NONE);
                    Destroy(gameObject);
                }
            }), selectBar.PetData, selectBar.Element);
            // Hidden rather than destroyed so the back path can show it again.
            this.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// ウィンドウのモードを設定
	/// </summary>
	/// <param name="mode">ウィンドウモード</param>
	private void SetMode(MenuMode mode)
	{
		// モード設定
		m_SelectMode = mode;

		// Holds the number of pets in the chosen list; CalcMaxPage turns it into a page count
		// using the bar count per page.
		int maxPage = 0;

		// モードに応じて字を変更
		if(m_SelectMode == MenuMode.Synthesis)
		{
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisTitle);
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisText);
			m_SynthesisButtonBack.color = BUTTON_SELECT_COLOR;
			m_EvolutionButtonBack.color = Color.white;
			maxPage = m_SynthesisList.Count;
		}
		else
		{
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetEvolutionTitle);
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetEvolutionText);
			m_SynthesisButtonBack.color = Color.white;
			m_EvolutionButtonBack.color = BUTTON_SELECT_COLOR;
			maxPage = m_EvolutionList.Count;
		}

		// ページングを（リセット）
		m_BarPageCtrl.CalcMaxPage(maxPage, MAX_BAR_COUNT);
		// Always returns to page 1, even when the same mode's button is clicked again.
		m_BarPageCtrl.NowPage = 1;

		// バー更新
		UpdateBar();
	}
	
	/// <summary>
	/// 合成実施タスク
	/// </summary>
	private void SynthesisTask(PetBar select_bar)
	{
		// Declared before assignment so the callback can destroy the window. The callback only
		// runs after Create has returned.
		PetStatusWindow state = null;
		state = PetStatusWindow.Create(new Action<string>((action) =>
		{
			switch(action)
			{
				case "OkButton":
					Destroy(state.gameObject);

					// Feed candidates come from all pets passed to Create, minus locked pets,
					// taken-out pets and the target pet itself.
					List<PetData> list = new List<PetData>();
					foreach(PetData data in m_PetDatas)
					{
						if(data.lock_flg == true) continue;
						if(data.taking_mode != 0) continue;
						if (data.pet_uid != select_bar.PetData.pet_uid)
						{
							list.Add(data);
						}
					}
					PetSynthesisMenu menu = null;
					menu = PetSynthesisMenu.Create(new Action<WindowResult>((result) =>
					{
						// BACK closes only the synthesis menu and shows this list again. Any other
						// result reports NONE and closes both.
						if(result == WindowResult.BACK)
						{
							Destroy(menu.gameObject);
							this.gameObject.SetActive(true);
						}
						else
						{
							m_Result(WindowResult.NONE);
							Destroy(menu.gameObject);
							Destroy(this.gameObject);
						}
					}), list, select_bar.PetData);
					break;
				case "CancelButton":
					// Cancel closes the confirmation and shows the list again with its page
					// unchanged.
					Destroy(state.gameObject);
					this.gameObject.SetActive(true);
					break;
			}
		}), select_bar.PetData, select_bar.Element);

		// Relabels the status window's buttons and text for the synthesis confirmation. The feed
		// button is hidden because it does not apply here.
		state.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PetButtonSynthesis);
		state.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemButtonCancel);
		state.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PetSynthesisConfirmText);
		state.ToFeedButtonObj.SetActive(false);

		// Builds focus for the relabelled window, with the OK button selected.
		state.SetFocus();

		this.gameObject.SetActive(false);
	}


	/**********************************************
	 * コール通知                                 *
	 **********************************************/
	/// <summary>
	/// 子のUIがクリック
	/// </summary>
	/// <param name="component">子のUI</param>
	public override void OnChildClick(GameObject component)
	{
		// Runs the click handling as a coroutine on this window.
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// 子のUIがクリック
	/// </summary>
	/// <param name="component">子のUI</param>
	private IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
			case "SynthesisButton":
				SetMode(MenuMode.Synthesis);
				break;
			case "EvolutionButton":
				SetMode(MenuMode.Evolution);
				break;
			case "BackButton":
				// The caller is told BACK before the window destroys itself.
				m_Result(WindowResult.BACK);
				Destroy(this.gameObject);
				break;
		}
		yield break;
	}

	/// <summary>
	/// バックキーアクションオーバーライド
	/// </summary>
	public override void OnBackKey()
	{
		// もしオーバーレイが出ていたらキーイベントを受け取らない
		if(OverlayUiPanelControl.isExist)
		{
			return;
		}

		// Same as the back button, unless an overlay currently has the key.
		m_Result(WindowResult.BACK);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// フォーカスの登録・作成
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.HORIZONAL,
			this.gameObject);
		// The cancel key only moves focus to the back button; closing still needs a confirm or the
		// back key.
		m_FocusCom.onCancelKeyAction = (() =>
		{
			m_FocusCom.SelectObject(
				m_BackButtonLabel.transform.parent.gameObject, false);
		});
	}
	
	/// <summary>
	/// フォーカスオブジェクトリストを生成
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> Components = new List<GameObject>();
		Components.Add(m_SynthesisButtonLabel.transform.parent.gameObject);
		Components.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		Components.Add(m_BackButtonLabel.transform.parent.gameObject);
		// All pooled bars are added whether they are active or not.
		foreach(PetBar bar in m_PetBarList)
		{
			Components.Add(bar.gameObject);
		}

		Components.AddRange(m_BarPageCtrl.GetFocusObjList());

		return Components;
	}
}
