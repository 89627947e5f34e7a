/*
 * Decides whether the evolution dungeon can be repaired with the repair item. It reports a flag
 * and the item number through the callback given to Create, then destroys itself. Start runs
 * InitInfo, which first checks possession with CheckHaveOpenItem. If the player has the item, it
 * asks for confirmation; if not, it opens the purchase dialog and checks again after a purchase.
 * Every finishing path goes through WindowClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class DungeonRepairMenu : MonoBehaviour
{
    /// <summary>　返却先 </summary>
    /// <param name="_isCancel">操作結果。true positive. false negative.ダンジョン情報の再取得判定に使用する。</param>
    /// <param name="_itemNo">消費アイテムNo</param>
    private Action<bool, int> m_Result;

    private InventoryListResponsePacket.Bag[] Bag { get { return QuestOrderCategoryMenu.instance.Bag; } }
    private InventoryListResponsePacket.Bag[] Garage { get { return QuestOrderCategoryMenu.instance.Garage; } }


    public static DungeonRepairMenu Create(Action<bool, int> in_result)
    {
        DungeonRepairMenu script = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/EvolutionDungeonMenu/DungeonRepairMenu").GetComponent<DungeonRepairMenu>();
        script.m_Result = in_result;
        return script;
    }

    void Start()
    {
        StartCoroutine(InitInfo());
    }

    /// <summary>　初期情報取得 </summary>
    IEnumerator InitInfo()
    {
        // An item number of zero or less in the platform settings ends the menu at once with
        // false.
        int itemNo = AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint;

        // アイテム所持数取得
        if (itemNo > 0)
        {
            // 修理アイテム所持チェック
            bool isHaveItem = false;
            yield return CheckHaveOpenItem((res) =>
            {
                isHaveItem = res;
            }, itemNo);

            //　修理アイテムを所持していなかったら、購入ダイアログ
            if (!isHaveItem)
            {
                //  修理アイテム購入ダイアログ
                DungeonRepairItemBuyDialog.Create((res) =>
                {
                    //もし、購入出来たら、
                    if (res == GameConstants.WindowResult.OK)
                    {
                        // After a successful purchase, possession is checked again, and the flag
                        // passed on is the result of that check.
                        StartCoroutine(CheckHaveOpenItem((have_item) =>
                        {
                            WindowClose(have_item, itemNo);
                        }, itemNo));
                    }
                    else if (res == GameConstants.WindowResult.Cancel)
                    {
                        //自動回復しないで終了
                        WindowClose(false, itemNo);
                    }
                    else if (res == GameConstants.WindowResult.Error)
                    {
                        // Both Cancel and Error end with false.
                        WindowClose(false, itemNo);
                    }
                    else
                    {
                        WindowClose(false, itemNo);
                    }
                });
            }
            else
            {
                ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
                // Yes ends with true and No with false, both with the same item number.
                YesNoExec.Create((res) =>
                {
                    if (res)
                    {
                        WindowClose(true, itemNo);
                    }
                    else
                    {
                        WindowClose(false, itemNo);
                    }

                }, StringTable.GetStringTable(StringTable.TableData.DUNGEON_REPAIR_TITLE),
                StringTable.GetStringTable(StringTable.TableData.DUNGEON_REPAIR_CONFIRM) + "\n\n" + element.jpName, true);
            }
        }
        else
        {
            WindowClose(false, itemNo);
        }
    }

    /// <summary>
    /// The callback runs before the object is destroyed, so m_Result must have been set by Create
    /// before Start.
    /// </summary>
    private void WindowClose(bool b, int item_no)
    {
        m_Result(b, item_no);
        Destroy(gameObject);
    }

    /// <summary>
    /// 修理アイテム所持確認
    /// </summary>
    /// <param name="itemNo">消費アイテム</param>
    /// <returns>コルーチン情報</returns>
    IEnumerator CheckHaveOpenItem(System.Action<bool> result, int itemNo)
    {
        // First looks in the auto-repair mail group for the first mail carrying this item with a
        // positive count, and claims it with 1 as the last argument. It then loads the inventory
        // and reports true only if an inBag entry has this item number. The connecting dialog is
        // closed before result runs on both paths.
        CommonUtilBase.CreateConnectDialog();

        MailInfo? mailInfo = null;
        // メール所持チェック
        yield return CommonApi.MailLoadListStart((dst) =>
        {
            foreach (var info in dst)
            {
                if (info.appended_item_count > 0 && info.appended_item_no == itemNo)
                {
                    mailInfo = info;
                    break;
                }
            }
        }, MailGroup.EVOLUTION_DUNGEON_AUTO_REPAIR);

        // アイテムもらう
        if (mailInfo != null)
        {
            // The claim's response is not read; the inventory check below decides the result.
            yield return CommonApi.MailGainItemStart((res) => { }, MailGroup.EVOLUTION_DUNGEON_AUTO_REPAIR, ((MailInfo)mailInfo).mail_no, 1);
        }

        // 修理アイテム所持チェック
        bool inBag = false;
        yield return CommonApi.GetInventoryItemListStart((inventory) =>
        {
            // Only the inBag entries are searched.
            foreach (var bag in inventory.inBag)
            {
                if (bag.itemNo == itemNo)
                {
                    inBag = true;
                    break;
                }
            }
        });

        if (inBag)
        {
            CommonUtilBase.DeleteConnectDialog();
            result(true);
            yield break;
        }
        CommonUtilBase.DeleteConnectDialog();
        result(false);
        yield break;
    }


}
