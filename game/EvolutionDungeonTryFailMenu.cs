/*
 * Specialises the point-shortage window for the dungeon menu by routing its hooks to
 * EvolutionDungeonMenuManager. Each frame it shows the manager's try strings. Back and bar clicks
 * become manager window changes, and after an item is used it refreshes the try state and then the
 * bag. Every call checks that the manager exists first.
 */
using System.Collections;
using UnityEngine;

public class EvolutionDungeonTryFailMenu : FailInDungeonPointWindow {

  private void Update()
  {
    string numStr = string.Empty;
    string timeStr = string.Empty;
    // If the manager is missing, both labels are set to empty strings.
    if (EvolutionDungeonMenuManager.Instance != null)
    {
      EvolutionDungeonMenuManager.Instance.TimeUpdate(ref timeStr, ref numStr);
    }

    m_TryNumLabel.text = timeStr;
    m_RepairTimeLabel.text = numStr;
  }

  protected override void ClickOKButton()
  {
    StartCoroutine(UseItem());
  }


  protected override void ClickBackButton()
  {
    if (EvolutionDungeonMenuManager.Instance != null)
    {
      EvolutionDungeonMenuManager.Instance.ReturnFailWindow();
    }
  }


  protected override void ClickBar()
  {
    if (EvolutionDungeonMenuManager.Instance != null)
    {
      // Passes on whether this window was opened for a point shortage, as set by the base Init.
      EvolutionDungeonMenuManager.Instance.ChangeRepairItemSelect(isFailInDp);
    }
  }


  protected override IEnumerator UpdateTryState()
  {
    if (EvolutionDungeonMenuManager.Instance != null)
    {
      // The try state is refreshed before the bag contents. The base UseItem waits on this before
      // closing its connect dialog.
      yield return StartCoroutine(EvolutionDungeonMenuManager.Instance.GetNowTryState());
      yield return EvolutionDungeonMenuManager.Instance.UpdateBagItem();
    }
    yield break;
  }
}
