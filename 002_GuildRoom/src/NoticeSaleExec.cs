using UnityEngine;

public class NoticeSaleExec : UiPanelControl
{
}
