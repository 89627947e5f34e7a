/*
 * Draws one row of the daily login reward list: a day caption, the reward name with its count, and
 * a stamp sprite shown only for claimed days. Awake saves the stamp's base scale before anything
 * else. StartLoginBonusAnimation drops the stamp in from 5x scale over 0.25 s. The tween then
 * calls OnTweenScaleFinish by name, which shows the stamp effect, plays a sound and starts a 0.75
 * s timer. When Update runs that timer down, it calls the stored callback once.
 */
using UnityEngine;

public class LoginRewardBar : MonoBehaviour
{
	[SerializeField]
	private UILabel daysLabel;

	[SerializeField]
	private UILabel rewardLabel;

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private TweenScale iconTweenScale;

	public UISprite Icon
	{
		get
		{
			return icon;
		}
	}

	private Vector3 m_baseIconScale;
	private GameObject m_effectObject;

	public void SetInfo(int day, string reward, int rewardNum, bool clear)
	{
		// The caption key comes from the day plus 2; for example, day 1 reads "LoginBonusUI3".
		daysLabel.text = StringTable.StringTableGetValue("LoginBonusUI" + (day + 2));
		rewardLabel.text = reward + " ×" + rewardNum;
		icon.enabled = clear;

		// Unclaimed rows turn grey. Claimed rows keep their prefab colours, because nothing here
		// resets them.
		if (!clear)
		{
			daysLabel.color = Color.gray;
			rewardLabel.color = Color.gray;
		}
	}

	void Awake()
	{
		m_baseIconScale = (icon != null) ? icon.transform.localScale : Vector3.one;
		m_effectTime = 0f;
	}

	void Update()
	{
		if (m_effectTime > 0)
		{
			m_effectTime -= Time.deltaTime;
			// Clamping to zero keeps the callback from firing again on later frames.
			if (m_effectTime <= 0)
			{
				m_effectTime = 0;

				if (m_animationEndProc != null)
				{
					m_animationEndProc();
				}
			}
		}
	}

	public void StartLoginBonusAnimation(System.Action animationEndProc)
	{
		if (icon != null && iconTweenScale != null)
		{
			m_effectObject = EffectManager.GetLoginBonusStampEffectObject();
			if (m_effectObject != null)
			{
				m_effectObject.SetActive(false);
				m_effectObject.transform.parent = transform;
				m_effectObject.transform.localScale = Vector3.one;
				m_effectObject.transform.localPosition = icon.transform.localPosition;
				m_effectObject.layer = AvabelLayerMask.inst.UI;

				for (int i = 0; i < m_effectObject.transform.childCount; i++)
				{
					m_effectObject.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI;
				}
			}

			icon.gameObject.SetActive(true);
			Vector3 from = m_baseIconScale * 5.0f;
			Vector3 to = m_baseIconScale;
			AnimationCurve backupCurve = iconTweenScale.animationCurve;
			icon.transform.localScale = from;
			
			TweenScale.Begin(iconTweenScale.gameObject, 0.25f, to);
			iconTweenScale.eventReceiver = gameObject;
			// The tween calls this method by name on this GameObject, so its name must stay in
			// step.
			iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
			iconTweenScale.animationCurve = backupCurve;
			m_animationEndProc = animationEndProc;
		}
		else
		{
			// Without a stamp or a tween, the callback runs right away.
			if (animationEndProc != null)
			{
				animationEndProc();
			}
		}
	}

	private void OnTweenScaleFinish()
	{
		if (m_effectObject != null)
		{
			m_effectObject.SetActive(true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.LoginBonus);
		m_effectTime = 0.75f;
	}

	private System.Action m_animationEndProc = null;
	private float m_effectTime;
}
