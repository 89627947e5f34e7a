/*
 * Shows one inventory bag as a list row with item name, count, effect text and icon, or a "none"
 * placeholder when there is no bag or no item data, or the unique number is not positive. SetInfo
 * fills the row and stores a receiver and a method name; a click sends that message with the row
 * itself, and the receiver reads the bag and item back through GetData.
 */
using System;
using UnityEngine;

public class EvolutionRewardItemBar : MonoBehaviour {
    [SerializeField] private UILabel ItemNameLabel;
    [SerializeField] private UILabel ItemNumLabel;
    [SerializeField] private UILabel ItemEffectLabel;
    [SerializeField] private UISprite ItemTexture;
    [SerializeField] private UISprite FrameTexture;
    [SerializeField] private UILabel ItemNumTextLabel;

    private GameObject eventReceiver;
    private string callWhenSelected;
    private InventoryListResponsePacket.Bag? bagData;
    private ItemElement element;
    private UIPanel m_panel;
    private Transform parent;

    private readonly int WINDOW_HALF_SIZE = 200;

    /// <summary>
    /// Reads bagData.Value, so it should only be called on a row that holds a bag; a nullable with
    /// no value throws InvalidOperationException.
    /// </summary>
    public void GetData(Action<InventoryListResponsePacket.Bag, ItemElement> res) {
        res(bagData.Value, element);
    }

    private void Start() {
        parent = transform.parent;
        m_panel = parent.parent.GetComponent<UIPanel>();
    }

    private void Update() {
    }
    

    public void SetInfo(GameObject in_eventReceiver, string callName, InventoryListResponsePacket.Bag? bag) {
        eventReceiver = in_eventReceiver;
        callWhenSelected = callName;

        bagData = bag;
        if (bagData != null) {
            element = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagData.Value.itemNo);
        }

        // The placeholder shows a "none" name with the skill sprite and plain frame, hides the
        // count and effect labels, and skips the rest of the setup.
        if (bagData == null || element == null || bag.Value.itemUniqueNo <= 0) { //装備品じゃない || ダミーなら
            this.ItemNameLabel.text = StringTable.GetStringTable(StringTable.TableData.GenericNone);
            this.ItemTexture.atlas = AtlasResources.inst.item_atlas1;
            this.ItemTexture.spriteName = "skill";

            this.FrameTexture.atlas = ItemTexture.atlas;
            this.FrameTexture.spriteName = "waku";

            this.ItemNumLabel.enabled = false;
            this.ItemEffectLabel.enabled = false;
            this.ItemNumTextLabel.enabled = false;
            return;
        }

        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, element.iconPath);

        FrameTexture.atlas = ItemTexture.atlas;
        // Item kinds 6 and 7 get the blue frame, and every other kind gets the plain frame.
        if (element.itemKind == 6 || element.itemKind == 7) {
            FrameTexture.spriteName = "waku_blue";
        } else {
            FrameTexture.spriteName = "waku";
        }

        if (bag != null) {
            string unlockCharaName = CommonUtil.GetUnlockEquipLvItemCharaName(bag.Value);
            // The name turns green through NGUI colour tags when the item has a character unlock
            // name or counts as enhanced.
            if (unlockCharaName != string.Empty || CommonUtil.GetItemTypeEnhanced(bag.Value)) {
                this.ItemNameLabel.text = "[00FF00]" + element.jpName + "[FFFFFF]";
            } else {
                this.ItemNameLabel.text = (element.jpName);
            }
        } else {
            this.ItemNameLabel.text = (element.jpName);
        }

        this.ItemNumLabel.text = bagData.Value.itemCount.ToString();
        this.ItemEffectLabel.text = ItemBagUIManager.ItemEffectGet(element);
    }

    /// <summary>
    /// Rows without a bag send nothing; DontRequireReceiver prevents an error if the receiver has
    /// no method with that name.
    /// </summary>
    private void OnClick() {
        if(bagData != null)
        {
            eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
        }
        
    }
}
