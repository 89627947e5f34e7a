/*
 * Drives the whole stamina recovery flow and reports its end exactly once through resultAction.
 * Init picks a branch in a fixed order: use-count limit reached, stamina already full, recovery
 * items held, or none held. The first two branches only show a message. The held-items branch
 * opens DefenseStaminaChargeWindow and binds its events: select opens an item picker, and charge
 * destroys the window and uses the chosen bag. The no-items branch offers the shop and, after a
 * purchase, uses the bought bag straight away. Every path that uses an item goes through
 * ItemUseTask, which calls the server, shows a dialog for the result, and reports Charged only on
 * success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DefenseStaminaControl : MonoBehaviour {

  /// <summary>
  /// None is never reported by this class; every flow ends in Charged or Cancel.
  /// </summary>
  public enum ResultType {
    None,
    Charged,
    Cancel,
  }

  protected virtual DefenseStaminaChargeWindow window { get; set; }
  private Action<ResultType>                   resultAction { get; set; }
  /// <summary>
  /// Set only while SelectItemTask runs, so repeated select presses cannot open a second picker.
  /// </summary>
  private bool                                 isExecuting { get; set; }

  private List<InventoryListResponsePacket.Bag> recoverItemList { get; set; }
  private DefenseStatusGetResponse              defenseStatusPacket { get; set; }
  /// <summary>
  /// Null until the picker returns a bag; OnClickCharge ignores presses while it is null.
  /// </summary>
  private InventoryListResponsePacket.Bag?      selectedItem { get; set; }

  #region public

  public void Init(Action<ResultType> resultAction, List<InventoryListResponsePacket.Bag> itemList, DefenseStatusGetResponse defenseStatusPacket) {
    this.resultAction = resultAction;
    this.defenseStatusPacket = defenseStatusPacket;
    // Cleared so that a choice made in an earlier Init does not carry into this one.
    this.selectedItem = null;

    // The use-count limit is checked before full stamina. For example, with item_use_count 3 of
    // max 3 and full stamina, the player sees the over-limit message.
    if (defenseStatusPacket.item_use_count >= defenseStatusPacket.item_use_count_max) {
      StartCoroutine(ReachRecoverMaxCountTask());
    }
    else if(defenseStatusPacket.stamina >= defenseStatusPacket.stamina_max) {
      StartCoroutine(AlreadyStaminaMaxTask());
    }
    else {
      // Keeps only bags whose itemData entry exists and has the DEFENSE_RECOVER subkind; the
      // picker later offers exactly this list.
      recoverItemList = itemList.FindAll(item => {
        var data = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        return data != null && data.itemsubKind == ITEM_ITEMSUBKIND.DEFENSE_RECOVER;
      });
      if(recoverItemList.Count > 0) {
        StartCoroutine(HasItemRecoverTask());
      }
      else {
        StartCoroutine(NotHaveItemRecoverTask());
      }
    }
  }
  #endregion
  #region private

  protected virtual void CreateWindow() {
    // Every listener added here must be removed in DestroyWindow before the window object is
    // destroyed.
    window = CommonApi.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseStaminaChargeWindow", true).GetComponent<DefenseStaminaChargeWindow>();
    window.onClickSelect.AddListener(OnClickBar);
    window.onClickCharge.AddListener(OnClickCharge);
    window.onClickBack.AddListener(OnClickBack);
  }


  protected virtual void DestroyWindow() {
    // Uses Unity's destroyed-object check, so DestroyWindow does nothing when the window was never
    // created or is already gone, and repeated calls are harmless.
    if (!window) {
      return;
    }

    window.onClickSelect.RemoveListener(OnClickBar);
    window.onClickCharge.RemoveListener(OnClickCharge);
    window.onClickBack.RemoveListener(OnClickBack);
    UnityEngine.Object.Destroy(window.gameObject);
  }


  // スタミナ回復アイテムの使用回数が上限に達していた時
  private IEnumerator ReachRecoverMaxCountTask() {
    var okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.Co71B1_Defense_RecoverStamina_Title), StringTable.GetStringTable(StringTable.TableData.Co85_Defense_RecoverStamina_over_limit));
    // WaitWhile polls the dialog each frame and continues once the dialog object has been
    // destroyed, that is, once the player has dismissed it.
    yield return new WaitWhile(() => okDialog);

    resultAction.Invoke(ResultType.Cancel);
  }


  // スタミナが満タンの時
  private IEnumerator AlreadyStaminaMaxTask() {
    var okDialog = OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.Co71B1_Defense_RecoverStamina_Title), StringTable.GetStringTable(StringTable.TableData.Co84_Defense_RecoverStamina_Stamina_is_full));
    yield return new WaitWhile(() => okDialog);

    resultAction.Invoke(ResultType.Cancel);
  }


  // スタミナ回復アイテムを１つも持っていなかった時
  private IEnumerator NotHaveItemRecoverTask() {
    // The dialog's answer is ignored; it is only waited on before the shop is offered.
    var okDialog = OkWindowExec.Create(
      (flag) => { },
      StringTable.GetStringTable(StringTable.TableData.Co00_DefenseStaminaRecover),
      StringTable.GetStringTable(StringTable.TableData.Co67_Defense_RecoverStamina_Buying));
    yield return new WaitWhile(() => okDialog);

    // When the platform setting says to ignore the shop, the flow ends as Cancel without opening
    // it.
    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
      resultAction.Invoke(ResultType.Cancel);
      yield break;
    }

    var buyResult = false;
    var buyItem = default(InventoryListResponsePacket.Bag);
    // The callback stores the purchase outcome and the bought bag in locals, which are read only
    // after the buy menu object is gone.
    var buyMenu = AcShopItemBuyMenu.Create(
      (_res, _bag) => {
        buyResult = _res;
        buyItem = _bag;
      },
      AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDefenseStamina,
      IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair,
      StringTable.GetStringTable(StringTable.TableData.Co00_DefenseStaminaRecover)
    );
    yield return new WaitWhile(() => buyMenu);

    // If the menu closes without the callback running, buyResult stays false, so the flow also
    // ends as Cancel.
    if(!buyResult) {
		resultAction.Invoke(ResultType.Cancel);
		yield break;
    }

    // The bought bag is used directly, without opening the charge window.
    yield return ItemUseTask(buyItem);
  }


  private IEnumerator HasItemRecoverTask() {
    // The window opens with no item chosen; nothing further happens until one of its button events
    // fires.
    CreateWindow();
    window.SetItem(null);
    window.SetStatus(defenseStatusPacket);
    yield break;
  }


  private void OnClickBar() {
    StartCoroutine(SelectItemTask());
  }


  private void OnClickCharge() {
    if(selectedItem != null) {
      // The window is destroyed before the server call, so charge cannot be pressed a second time
      // while the request is in flight.
      DestroyWindow();
      StartCoroutine(ItemUseTask(selectedItem.Value));
    }
  }


  private void OnClickBack() {
    DestroyWindow();
    resultAction.Invoke(ResultType.Cancel);
  }
  #endregion
  #region task

  // 道具選択
  private IEnumerator SelectItemTask() {
    if (isExecuting) {
      yield break;
    }
    isExecuting = true;

    // The charge window is only hidden during the pick, so it comes back with its stamina text
    // unchanged.
    window.gameObject.SetActive(false);

    var isSelect = false;
    var selectItem = default(InventoryListResponsePacket.Bag?);
    var selectWindow = CommonApi.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/Defense/DefenseStaminaItemSelectWindow", true).GetComponent<DefenseStaminaItemSelectWindow>();
    selectWindow.Init(
      (result, item) => {
        isSelect = result;
        selectItem = item;
      },
      recoverItemList
    );
    yield return new WaitWhile(() => selectWindow);

    // Overwritten even on cancel, because the picker's back path passes null; backing out
    // therefore clears any earlier choice and charge goes inert.
    selectedItem = selectItem;
    if (isSelect && selectItem != null) {
      window.SetItem(selectItem);
    }
    else {
      window.SetItem(null);
    }

    window.gameObject.SetActive(true);
    isExecuting = false;
  }


  private IEnumerator ItemUseTask(InventoryListResponsePacket.Bag item) {
    // The connect dialog stays up for the whole request and is removed once the request coroutine
    // has finished.
    CommonUtilBase.CreateConnectDialog();
    var result = default(InventoryUseResponsePacket.Result);
    yield return CommonApi.DefenseStaminaRecoverItemUseStart((res) => {
      result = res.result;
    }, item.itemNo);
    CommonUtilBase.DeleteConnectDialog();

    var okDialog = CreateDialogFromResult(result);
    yield return new WaitWhile(() => okDialog);
    
    // Only success reports Charged; limit, full stamina and any other result report Cancel after
    // their message has been dismissed.
    if (result == InventoryUseResponsePacket.Result.success) {
      resultAction.Invoke(ResultType.Charged);
    }
    else {
      resultAction.Invoke(ResultType.Cancel);
    }
  }


  /// <summary>
  /// Success gets the recovery title and a completion message; the limit and full-stamina results
  /// reuse the messages from Init's early branches, and any other value falls into the generic
  /// use-error text.
  /// </summary>
  private OkWindowExec CreateDialogFromResult(InventoryUseResponsePacket.Result itemUseResult) {
    var message = default(string);
    var title = default(string);
    switch (itemUseResult) {
    case InventoryUseResponsePacket.Result.success:
      message = StringTable.GetStringTable(StringTable.TableData.Co71D1_Defende_Recover_Use_Over);
      title = StringTable.GetStringTable(StringTable.TableData.Co00_DefenseStaminaRecover);
      break;
    case InventoryUseResponsePacket.Result.itemUseLimitOver:
      message = StringTable.GetStringTable(StringTable.TableData.Co85_Defense_RecoverStamina_over_limit);
      title = StringTable.GetStringTable(StringTable.TableData.Co71B1_Defense_RecoverStamina_Title);
      break;
    case InventoryUseResponsePacket.Result.alreadyHasMaxStamina:
      message = StringTable.GetStringTable(StringTable.TableData.Co84_Defense_RecoverStamina_Stamina_is_full);
      title = StringTable.GetStringTable(StringTable.TableData.Co71B1_Defense_RecoverStamina_Title);
      break;
    default:
      message = StringTable.GetStringTable(StringTable.TableData.Co71E1_Defense_Recover_Item_Use_Error);
      title = StringTable.GetStringTable(StringTable.TableData.Co71B1_Defense_RecoverStamina_Title);
      break;
    }

    return OkWindowExec.Create(null, title, message);
  }
  #endregion
}
