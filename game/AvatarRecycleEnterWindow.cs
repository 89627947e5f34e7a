/*
 * Confirms a recycle exchange for items already chosen elsewhere. Create builds the prefab, and
 * Init then stores the result callback and the chosen items and lists their names. Awake sets the
 * label texts, reads the reward item number from constant data and sets up focus. Pressing OK runs
 * ExchangeTask, which sends every chosen unique number to the server together with the reward item
 * number, then opens a success or error window. Every path ends by invoking m_Result before the
 * window destroys itself: OK after the server replies, Cancel from the cancel button or the back
 * key.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// アイテムリサイクルの入力ウインドウ
public class AvatarRecycleEnterWindow : UiPanelControl
{
	//--------------------------------
	// メンバー
	//--------------------------------
	
    [SerializeField] // タイトル表示
    private UILabel m_TitleLabel = null;

    [SerializeField] // OKボタン
    private UILabel m_OKButtonLabel = null;

    [SerializeField] // Cancelボタン
    private UILabel m_CancelButtonLabel = null;
	
    [SerializeField] // メッセージ
    private UILabel m_TextLabel = null;

    [SerializeField] // メッセージ
    private UILabel m_MessageLabel = null;

    [SerializeField]
    private ItemDescPanel m_DescPanel = null;

    /// <summary>
    /// Items handed over by Create. Every entry's unique number is sent in ExchangeTask, including
    /// entries that Init skips when listing names.
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_SelectItems = null;
    /// <summary>
    /// Reward item number, read from constant data in Awake. It stays 0 when that constant is
    /// absent.
    /// </summary>
    private int m_RecycleGainItemNo = 0;

    /// <summary>
    /// Set through Create. Every exit path invokes it before destroying the window, so it must not
    /// be null.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result = null; // 操作結果があれば
	
	// フォーカス設定
	private UIFocusableComponent m_FocusCom = null;
	
	//--------------------------------
	// クラス処理
	//--------------------------------
	
	// ウィンドウの作成処理
	public static AvatarRecycleEnterWindow Create(System.Action<GameConstants.WindowResult> result, InventoryListResponsePacket.Bag[] in_select_item)
    {
		AvatarRecycleEnterWindow createUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/AvatarRecycle/AvatarRecycleEnterWindow").GetComponent< AvatarRecycleEnterWindow>();
		// Init runs only after CreateUi returns, so the callback and items are not set while the
		// prefab is being created.
		createUi.Init(result, in_select_item);
		
		return createUi;
    }

	protected override void Awake()
	{
		base.Awake();

        //----------
        // 各テキスト
        //----------
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_TITLE); // タイトル
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_OK_BUTTON); // OKボタン
        m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL_LABEL); // キャンセル
	    m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_HEADLINE); // 説明文
        m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_MESSAGE); // 確認メッセージ

        //----------
        // 交換後のアイテム
        //----------
        ConstElement recycleGainItem
            = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.RECYCLE_GAIN_ITEM_NO);
        if (recycleGainItem != null)
        {
            // Only the first value of the constant entry is used. int.Parse throws if that value
            // is not an integer.
            m_RecycleGainItemNo = int.Parse(recycleGainItem.value[0]);
        }
        SetFocus();
	}
	private void Init(System.Action<GameConstants.WindowResult> result,  InventoryListResponsePacket.Bag[] in_select_item)
    {
        // 初期化
        m_Result = result;
        m_SelectItems = in_select_item;
        // Appends each valid item's name as its own line, so three valid items give three lines in
        // the description panel. Entries with a non-positive item or unique number add nothing.
        foreach (InventoryListResponsePacket.Bag bag in m_SelectItems)
        {
            if (bag.itemNo <= 0
                || bag.itemUniqueNo <= 0)
            {
                continue;
            }

            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);

            m_DescPanel.DescText += (item.jpName + "\n");
        }
    }

    // リサイクルタスク
    private IEnumerator ExchangeTask()
    {
        //-----------------
        // パケット作成
        //-----------------
        long[] uids = new long[m_SelectItems.Length]; // ユニークIDの配列
        // Unique numbers are copied in selection order, one per chosen item.
        for (int i = 0; i < m_SelectItems.Length; ++i)
        {
            uids[i] = m_SelectItems[i].itemUniqueNo;
        }
        ItemElement recycleItem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_RecycleGainItemNo);// 交換後のアイテム


        //-----------------
        // アイテム合成
        //-----------------
        CommonUtilBase.CreateConnectDialog();
        // resPacket is filled by the RecycleStart callback while the coroutine waits. The connect
        // dialog stays up until the reply arrives.
        CreationResponsePacket resPacket = null;
        yield return CommonApi.RecycleStart((CreationResponsePacket res) => { resPacket = res; }, recycleItem.itemNo, uids);
        CommonUtilBase.DeleteConnectDialog();
        // Every branch opens a follow-up window whose close callback reports OK and destroys this
        // window, errors included, so the caller reloads its lists after any server reply.
        switch (resPacket.result)
        {
            // 正常な合成が完了した
            case ServerApiResult.OK:
                // The success window is created first and filled below. When created_in_garage is
                // set, a second message follows after a blank line inside an NGUI colour tag, so
                // it shows in red.
                CreateSuccessWindow createWindow = CreateSuccessWindow.Create((GameConstants.WindowResult res) => {
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                });
                // 合成ウインドウ作成処理
                if (resPacket.created_in_garage == true)
                {
                    // 合成成功ウインドウの表示
                    createWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_RESULT_WINDOW_TITLE),
                        StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_RESULT_WINDOW_MESSAGE1)
                        + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_RESULT_WINDOW_MESSAGE2),
                        recycleItem, resPacket.amount);
                    createWindow.WindowReposition();
                    createWindow.CategoryButtonOff();
                }
                else
                {
                    // 合成成功ウインドウの表示
                    createWindow.LabelSet(StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_RESULT_WINDOW_TITLE),
                        StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_RESULT_WINDOW_MESSAGE1),
                        recycleItem, resPacket.amount);
                    createWindow.WindowReposition();
                    createWindow.CategoryButtonOff();
                }
                break;
            // 所持限界数オーバー
            case ServerApiResult.ERR_OVER_BAG_LIMIT_CRE:
                // Exceeding the bag limit gets its own message. Any other non-OK result falls to
                // the generic failure message below.
                OkWindowExec.Create((bool res) => {
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.ERR_TITLE), StringTable.GetStringTable(StringTable.TableData.MIW_EROOR_MEMO));
                break;
            default:
                OkWindowExec.Create((bool res) => {
                    m_Result.Invoke(GameConstants.WindowResult.OK);
                    Destroy(gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.ERR_TITLE), StringTable.GetStringTable(StringTable.TableData.ERR_FAILED_END));
                break;
        }
        // Hides this window while the result dialog is open. It is destroyed only from that
        // dialog's callback.
        gameObject.SetActive(false);
    }
	
	//--------------------------------
	// メソッド
	//--------------------------------

    // 子ボタンをクリックした時の動作
    public override void OnChildClick(GameObject component)
    {
        // Runs as a coroutine so the OK branch can wait for the whole server exchange.
        StartCoroutine(OnClickTask(component));
    }

    protected virtual IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                yield return ExchangeTask();
                break;
            case "CancelButton":
                // With Cancel the caller just reappears, keeping its current selection.
                m_Result.Invoke(GameConstants.WindowResult.Cancel);
                Destroy(gameObject);
                break;
        }
    }
    
    public override void OnBackKey()
    {
		// とりあえず全画面関連は戻れないように
		if (OverlayUiPanelControl.isExist == true)
		{
			return;
		}
		
        // The back key acts like Cancel, but is ignored while an overlay panel exists.
        m_Result.Invoke(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
	}
	
	
	
	//-------------------------
	// フォーカス処理
	//-------------------------
	
	// フォーカス設定
	private void SetFocus()
	{
		// Focus order comes from GetFocusObjList: description panel entries first, then OK, then
		// Cancel.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.ALWAYS, gameObject);
	}
	
	// フォーカス対象リスト取得
    private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objs = new List<GameObject>();
        objs.AddRange(m_DescPanel.GetFocusObjList());
        // Each button object is the parent of its label.
        objs.Add(m_OKButtonLabel.transform.parent.gameObject);
        objs.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return objs;
	}
}
