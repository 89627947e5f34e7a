using UnityEngine;

public class ItemDetailPreviewWindow : UiPanelControl
{
}
