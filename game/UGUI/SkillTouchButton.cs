/*
 * One of the field's shortcut buttons (skill, skill item, item or emotion). Its controller
 * (SkillTouchButtonController) sets what it holds and its state each frame: the icon, the item
 * count, the cool time (the part still cooling, 0..1) and its done flash, the charge level and
 * ratio, the skill boost gauge, sealed and usable. Presses come from TouchButton
 * (ButtonDownExecEvent / ButtonUpExecEvent).
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// The ratio and level properties only record the values the controller passes in. The
    /// serialized roots, marks and texts are what this class actually switches on and off or
    /// rewrites.
    /// </summary>
    public class SkillTouchButton : TouchButton
    {
        [SerializeField]
        private AtlasImage _icon;
        [SerializeField]
        private Text _countText;
        [SerializeField]
        private Text _buttonIndexText;
        [SerializeField]
        private Text _changeSetIndexText;
        [SerializeField]
        private GameObject _coolTimeRoot;
        [SerializeField]
        private GameObject _coolTimeDoneEffect;
        [SerializeField]
        private GameObject _chargeRoot;
        [SerializeField]
        private Text _chargeLvText;
        [SerializeField]
        private GameObject _skillBoostRoot;
        [SerializeField]
        private GameObject _sealedMark;
        [SerializeField]
        private GameObject _notUseMark;

        /// <summary>クールタイムの残り（0..1）</summary>
        public float coolTimeRatio { get; private set; }
        /// <summary>チャージの進み具合（0..1）</summary>
        public float chargeRatio { get; private set; }
        public int chargeLv { get; private set; }
        /// <summary>スキルブーストのゲージ（0..1）</summary>
        public float skillBoostRatio { get; private set; }
        public bool isSealed { get; private set; }
        public bool isUse { get; private set; }

        /// <summary>The shortcut button it is (TouchButtonManager.ButtonType.ShortCut1 ...), which its presses set.</summary>
        public void SetButtonType(TouchButtonManager.ButtonType type)
        {
            // buttonType is inherited from TouchButton, so the presses this button raises carry
            // the shortcut slot set here.
            buttonType = type;
        }

        private void SetIcon(string spriteName)
        {
            // A null or empty name disables the image, so an empty slot shows no stale sprite. The
            // name is still assigned, so the next non-empty name takes effect on its own.
            _icon.enabled = !string.IsNullOrEmpty(spriteName);
            _icon.spriteName = spriteName;
        }

        public void SetSkill(SkillInstance skill)
        {
            // A null skill passes null to the SkillItemElement overload, which clears the icon and
            // the count.
            SetSkill(skill != null ? skill.skillitem : null);
        }

        public void SetSkill(SkillItemElement skillItem)
        {
            SetIcon(skillItem != null ? skillItem.icon_texture_name : null);
            // Skills show no count, so any count left by an earlier item is emptied.
            _countText.text = string.Empty;
        }

        public void SetItem(ItemInfo item)
        {
            SetIcon(item != null ? item.m_itemTexture : null);
            // A null item shows "0" as its count, not an empty text.
            SetItemCount((item != null ? item.m_itemNum : 0).ToString());
        }

        public void SetEmotion(EmotionElement emotion)
        {
            SetIcon(emotion != null ? emotion.iconPath : null);
            _countText.text = string.Empty;
        }

        /// <summary>何も登録していない表示</summary>
        public void SetNone()
        {
            SetIcon(null);
            _countText.text = string.Empty;
            // Cool time, charge and skill boost are hidden and reset. The sealed and not-usable
            // marks keep their current state.
            SetCoolTimeEnable(false);
            SetChargeEnable(false);
            SetSkillBoostEnable(false);
        }

        public void SetItemCount(string count)
        {
            _countText.text = count;
        }

        public void SetButtonIndex(string index)
        {
            _buttonIndexText.text = index;
        }

        public void SetChangeSetIndex(string index)
        {
            _changeSetIndexText.text = index;
        }

        public void SetCoolTimeEnable(bool enable)
        {
            _coolTimeRoot.SetActive(enable);
            if (!enable)
            {
                // Hiding the cool time also zeroes coolTimeRatio, so a stale remainder is not read
                // after it is re-enabled.
                coolTimeRatio = 0f;
            }
        }

        public void SetCoolTime(float ratio)
        {
            // The ratio is clamped to 0..1: 1.3 becomes 1 and -0.2 becomes 0.
            coolTimeRatio = Mathf.Clamp01(ratio);
        }

        /// <summary>クールタイム終了の演出</summary>
        public void StartCoolTimeDoneEffect()
        {
            // Turning the effect off before on restarts its activation even when it is already
            // active. Its components then get OnEnable again, so a second cool-time end replays
            // the flash.
            _coolTimeDoneEffect.SetActive(false);
            _coolTimeDoneEffect.SetActive(true);
        }

        public void SetChargeEnable(bool enable)
        {
            _chargeRoot.SetActive(enable);
            if (!enable)
            {
                // The level and ratio are cleared together, so a re-enabled charge starts from
                // level 0.
                chargeLv = 0;
                chargeRatio = 0f;
            }
        }

        public void SetChargeTime(int lv, float ratio)
        {
            chargeLv = lv;
            chargeRatio = Mathf.Clamp01(ratio);
            // The level is shown as given, with no clamp. Only the ratio is limited to 0..1.
            _chargeLvText.text = lv.ToString();
        }

        public void SetSkillBoostEnable(bool enable)
        {
            // Unlike cool time and charge, hiding the boost leaves skillBoostRatio as it was.
            _skillBoostRoot.SetActive(enable);
        }

        public void SetSkillBoost(float ratio)
        {
            skillBoostRatio = Mathf.Clamp01(ratio);
        }

        public void SetSealed(bool value)
        {
            isSealed = value;
            _sealedMark.SetActive(value);
        }

        public void SetUse(bool use)
        {
            isUse = use;
            // The mark shows when the button can't be used, which is the inverse of isUse.
            _notUseMark.SetActive(!use);
        }
    }
}
