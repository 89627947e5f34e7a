/*
 * A DP-shortage dialog for challenge mode: it reuses its base window and sends OK, back, item-bar
 * and refresh actions to TechBattleManager, each guarded against the manager being absent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TechBattleTryFailMenu : FailInDungeonPointWindow
{
	/// <summary>
	/// 毎フレームごとの更新処理
	/// </summary>
	private new void Update()
	{
		string repairTimeString = string.Empty;
		string dungeonPoint = string.Empty;

		if (TechBattleManager.Inst != null)
		{
			int intDp = 0;
			System.TimeSpan timeSpan = new System.TimeSpan();
			TechBattleManager.Inst.TimeUpdate(ref dungeonPoint, ref repairTimeString, ref intDp, ref timeSpan);
		}

		m_TryNumLabel.text = dungeonPoint;
		m_RepairTimeLabel.text = repairTimeString;
	}

	/// <summary>
	/// OKボタンクリック時の処理
	/// </summary>
	protected override void ClickOKButton()
	{
		base.StartCoroutine(this.UseItem());
	}

	/// <summary>
	/// Backボタンが押されたときの処理
	/// </summary>
	protected override void ClickBackButton()
	{		
		if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.DeleteDPRepairWindow();
		}
	}

	/// <summary>
	/// アイテムバークリック時の処理
	/// </summary>
	protected override void ClickBar()
	{
		if (TechBattleManager.Inst != null)
		{
			TechBattleManager.Inst.ChangeDPItemSelectWindow(this.isFailInDp);
		}
	}

	/// <summary>
	/// 挑戦状態の更新処理
	/// </summary>
	protected override IEnumerator UpdateTryState()
	{
		// Try state is refreshed before bag items.
		if (TechBattleManager.Inst != null)
		{
			yield return TechBattleManager.Inst.GetNowTryState();
			yield return TechBattleManager.Inst.GetBagItem();
		}
	}
}
