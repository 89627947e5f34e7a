/*
 * Fits the fail-in-dungeon-point window to the challenge dungeon by routing its button, bar and
 * try-state hooks to ChallengeDungeonMenuManager. Each hook does nothing while no manager exists.
 */
using System.Collections;

public class ChallengeDungeonTryFailMenu : FailInDungeonPointWindow
{
	private void Update()
	{
		string outTryNumText = string.Empty;
		string outLimitTimeText = string.Empty;
		if (ChallengeDungeonMenuManager.inst != null)
		{
			// Runs every frame; without a manager, both labels are set to empty text.
			ChallengeDungeonMenuManager.inst.TimeUpdate(ref outTryNumText, ref outLimitTimeText);
		}
		m_TryNumLabel.text = outTryNumText;
		m_RepairTimeLabel.text = outLimitTimeText;
	}

	protected override void ClickOKButton()
	{
		StartCoroutine(UseItem());
	}

	protected override void ClickBackButton()
	{
		if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.DeleteDPRepairWindow();
		}
	}

	protected override void ClickBar()
	{
		if (ChallengeDungeonMenuManager.inst != null)
		{
			ChallengeDungeonMenuManager.inst.ChangeDPItemSelectWindow(isFailInDp);
		}
	}

	protected override IEnumerator UpdateTryState()
	{
		if (ChallengeDungeonMenuManager.inst != null)
		{
			// The try state is fetched before the bag items.
			yield return ChallengeDungeonMenuManager.inst.GetNowTryState();
			yield return ChallengeDungeonMenuManager.inst.GetBagItem();
		}
	}
}
