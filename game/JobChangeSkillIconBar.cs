/*
 * Draws one skill icon for the job-change skill panel. Setting element loads the icon sprite and
 * puts the frame sprite on the same atlas. isSelect tints the frame yellow when selected and white
 * otherwise, and OnClick raises onClick with the element.
 */
using UnityEngine;

public class JobChangeSkillIconBar : MonoBehaviour 
{
	[SerializeField] private UISprite _iconSprite;
	[SerializeField] private UISprite _frameSprite;
	
	private UISprite iconSprite
	{
		get { return this._iconSprite; }
	}

	private UISprite frameSprite
	{
		get { return this._frameSprite; }
	}

	private SkillTreeNodeElement _element;

	/// <summary>
	/// Created with the field so listeners can be added before any element is assigned.
	/// </summary>
	private JobSkillSelectPanel.SkillClickEvent _onClick = new JobSkillSelectPanel.SkillClickEvent();

	private bool _isSelect;

	public JobSkillSelectPanel.SkillClickEvent onClick
	{
		get { return _onClick; }
	}

	public SkillTreeNodeElement element
	{
		get
		{
			return this._element;
		}
		set
		{
			this._element = value;
			
			//スキルアイコン情報更新
			AtlasResources.inst.SetSkillSpriteAtlas(iconSprite, value.skillItem.icon_texture_name);
			
			//水色フレーム画像の作成
			frameSprite.atlas = iconSprite.atlas;
			frameSprite.spriteName = "waku";
		}
	}
	
	/// <summary>現在選択中かどうか</summary>
	public bool isSelect
	{
		get
		{
			return this._isSelect;
		}
		set
		{
			this._isSelect =  value;
			frameSprite.color = (value) ? Color.yellow : Color.white;
		}
	}

	/// <summary>押された時の処理</summary>
	private void OnClick()
	{
		this.onClick.Invoke(this.element);
	}
}
