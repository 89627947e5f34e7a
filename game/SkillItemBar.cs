/*
 * Displays one skill row in a skill list: the name with its level, the icon, a shortcut marker, a
 * selection highlight and the job-experience cost of the next step. Assigning a SkillItemElement
 * through Element runs SetLabel, which fills the labels. For an SP_BOOST skill while the player's
 * boost is active, SetLabel also spawns a glow effect, and Update counts down its lifetime each
 * frame before destroying it. SetNextSkillInfo overwrites the cost labels using the player's level
 * and job experience, so it must run after Element is set. SkillInfo is a plain data holder that
 * is built when skill shortcuts are saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillInfo{

	public string skillName;
	public int skillLevel;
	public int skillUseSp;
	public string textureName;
	public int skillNo;
	public int skillItemNo;

	/// <summary>
	/// Only four fields are filled here; skillNo and skillItemNo stay 0 until the caller assigns
	/// them.
	/// </summary>
	public SkillInfo(string in_skillName, int in_skillLevel, int in_skillUseSp, string in_textureName){
		skillName = in_skillName;
		skillLevel = in_skillLevel;
		skillUseSp = in_skillUseSp;
		textureName = in_textureName;
	}

}

public class SkillItemBar : MonoBehaviour {
	[SerializeField]
	private UILabel m_SkillNameLabel;
	[SerializeField]
	private UISprite m_SkillTexture;
	[SerializeField]
	private UILabel m_ShortcutMark;
	[SerializeField]
	private UISlicedSprite m_Background;
	[SerializeField]
	private UILabel m_LevelUpTextLabel;
	[SerializeField]
	private UILabel m_LevelUpNeedJexplabel;

	GameObject m_BuffEffectObj;

	private float m_BuffRemainingTime = 0f;

	/// <summary>
	/// NGUI color tag prepended to label text to gray out entries the player cannot learn yet;
	/// where an entry is allowed, string.Empty is used so the label keeps its normal color.
	/// </summary>
	string GRAY_TEXT_COLOR = "[808080]";

    private SkillItemElement m_Element;
    /// <summary>
    /// SkillWindowManagerからスキルを登録される
    /// </summary>
    public SkillItemElement Element 
	{
		get { return m_Element; }
		set {
            m_Element = value;
            // The setter redraws at once; assigning null leaves the previous labels in place
            // because SetLabel returns early.
            SetLabel();
		}
	}

	private bool m_IsMaster;

	public bool IsMaster
	{
		get { return m_IsMaster; }
		set { m_IsMaster = value; }
	}

	public bool IsTreeLearn{
			set{
				// Only assigning false has an effect, reloading the icon through
				// SetSkillSpriteAtlasMono; true is ignored and there is no getter.
				if(m_Element!=null&&value==false) AtlasResources.inst.SetSkillSpriteAtlasMono(m_SkillTexture,m_Element.icon_texture_name);
			}
		}
		
	private void Update ()
	{
		// Rows without an element or with a non-positive skill item number never run the buff
		// countdown.
		if (Element == null || Element.skill_item_no <= 0) return;

		if (m_BuffRemainingTime > 0f) {
			m_BuffRemainingTime -= Time.deltaTime;
		} else {
			// Once destroyed, the Unity reference compares equal to null, so EffectCreate builds a
			// fresh object on the next boost.
			if (m_BuffEffectObj != null)
				DestroyImmediate (m_BuffEffectObj);
		}
	}

	public void SetLabel ()
	{
		if (m_Element == null)
			return;

		m_SkillNameLabel.text = m_Element.japanese_name;

		if (m_Element.IsDefaultSKill) {
			m_LevelUpNeedJexplabel.enabled = false;
			m_LevelUpTextLabel.enabled = false;
		} else {
			m_LevelUpNeedJexplabel.enabled = !m_Element.unique_flg;
			m_LevelUpTextLabel.enabled = !m_Element.unique_flg;

			if (!m_Element.unique_flg) {
				// The level is appended with no space, e.g. name "Slash" at level 3 becomes
				// "SlashLv3".
				m_SkillNameLabel.text += "Lv" + m_Element.skill_level;
			}
		}

		AtlasResources.inst.SetSkillSpriteAtlas (m_SkillTexture, m_Element.icon_texture_name);

		bool isBoost = PlayerController.inst.isSkillBoost;

		// The remaining time is re-read from the player controller on every SetLabel call,
		// restarting the countdown.
		if (m_Element.trigger == (int)SkillItemElement.SkillTrigger.SP_BOOST && isBoost) {
			m_BuffRemainingTime = PlayerController.inst.GetBoostLimitTime ();
			EffectCreate ();
		} else {
			// The effect is only hidden, not destroyed, so EffectCreate can reuse it later.
			if (m_BuffEffectObj != null && m_BuffEffectObj.activeSelf == true)
				m_BuffEffectObj.SetActive (false);
		}
	}

	public void SetEquipMark(bool in_enable)
	{
		if(m_ShortcutMark == null) return;
			
		if (in_enable) {
			m_ShortcutMark.enabled = true;
			m_ShortcutMark.text = "S";
			m_ShortcutMark.color = new Color32(0,200,255,255);
			m_ShortcutMark.effectColor = new Color32(0,0,255,255);
		} else {
			m_ShortcutMark.enabled = false;
		}
	}

	private void EffectCreate(){
		if (m_BuffEffectObj == null){
			// Created once and reused, sized from the icon's x scale.
			m_BuffEffectObj = EffectManager.GetBurstLightObject(7, m_SkillTexture.transform.localScale.x);
		}

		if(m_BuffEffectObj != null){
			m_BuffEffectObj.SetActive (true);
			m_BuffEffectObj.transform.parent = transform;
			m_BuffEffectObj.transform.localPosition = m_SkillTexture.transform.localPosition;
			// The UI effect layer is set on the object and its direct children only; deeper
			// descendants keep their layer.
			m_BuffEffectObj.layer = AvabelLayerMask.inst.UI_EFFECT;
			for (int i = 0; i < m_BuffEffectObj.transform.childCount; i++)
				m_BuffEffectObj.transform.GetChild (i).gameObject.layer = AvabelLayerMask.inst.UI_EFFECT;
		}
	}

	public void SetSpLabelText(string text){
		if (!string.IsNullOrEmpty (text)) {
			m_LevelUpTextLabel.enabled = true;
			m_LevelUpTextLabel.text = text;
		} else {
			m_LevelUpTextLabel.enabled = false;
		}
	}

	public void ChangeColor(bool isSelect){
		if (isSelect) {
			m_Background.spriteName = "windowFrameWhite";
			m_Background.color = new Color32 (84, 255, 0, 80);
		
		}else{
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32 (255,255,255,255);
		}
	}

	public void SetNextSkillInfo(List<SkillItemElement> nextSkill , bool isTreeLearn , int possessionJExp , bool IsPreconditionSkill , short playerLv){
		// Unique skills in tree-learn mode and default skills show no cost labels at all.
		if((m_Element.unique_flg == true && isTreeLearn == true)||m_Element.IsDefaultSKill ){
			m_LevelUpNeedJexplabel.enabled = false;
			m_LevelUpTextLabel.enabled = false;
			return;
		}

		// Without next options, tree mode shows only string 142; otherwise this element's own cost
		// is shown, grayed when the player level is below limitLv or the owned Jexp is below
		// costPoint.
		if(nextSkill == null){
			m_LevelUpNeedJexplabel.enabled = false;
			m_LevelUpTextLabel.enabled = true;
			if(isTreeLearn == true){
				m_LevelUpTextLabel.enabled = true;
				m_LevelUpTextLabel.text = StringTable.GetStringTable(142);
			}else{
				m_LevelUpTextLabel.enabled = true;
				m_LevelUpNeedJexplabel.enabled = true;
				string colorCode = m_Element.limitLv > playerLv || possessionJExp<m_Element.costPoint ? GRAY_TEXT_COLOR : string.Empty;
				m_LevelUpTextLabel.text = colorCode + StringTable.GetStringTable(146) + ":";
				m_LevelUpNeedJexplabel.text = colorCode + string.Format("{0}Jexp", m_Element.costPoint);
			}

			return;
		}
		m_LevelUpNeedJexplabel.enabled = true;
		m_LevelUpTextLabel.enabled = true;

		if(isTreeLearn == false){
			// Outside tree mode an unmet prerequisite also grays the row, and the name label is
			// rewritten, dropping the Lv suffix SetLabel added.
			string colorCode = m_Element.limitLv > playerLv || possessionJExp<m_Element.costPoint || !IsPreconditionSkill ? GRAY_TEXT_COLOR : string.Empty;
			m_LevelUpNeedJexplabel.text = colorCode + string.Format ("{0}Jexp", m_Element.costPoint);
			m_LevelUpTextLabel.text = colorCode + StringTable.GetStringTable(146) + ":";
			m_SkillNameLabel.text = colorCode + m_Element.japanese_name;

		}else{
			// Finds the cheapest next option, e.g. costs 300, 150, 200 give 150, grayed if the
			// player owns less than 150; an empty list leaves int.MaxValue, which is then
			// displayed and grayed.
			int minPoint = int.MaxValue;
			for (int i = 0; i < nextSkill.Count; i++) {
				if (minPoint < nextSkill [i].costPoint)
					continue;
				minPoint = nextSkill [i].costPoint;
			}
			string colorCode = m_Element.limitLv > playerLv || minPoint > possessionJExp ? GRAY_TEXT_COLOR : string.Empty;
			m_LevelUpNeedJexplabel.text = colorCode + string.Format ("{0}Jexp", minPoint);
			m_LevelUpTextLabel.text = colorCode + StringTable.GetStringTable (143) + ":";
		}
	}

	public void DesableJexpLabel()
	{
		m_LevelUpNeedJexplabel.enabled = false;
		m_LevelUpTextLabel.enabled = false;
	}

	public void DeleteBoostEffect()
	{
		// Unity's bool conversion is false both for null and for an already destroyed object.
		if (!m_BuffEffectObj)
			return;

		m_BuffRemainingTime = 0f;
		Destroy (m_BuffEffectObj);
	}
}
