using UnityEngine;

public class PreviewJobChangeWindow : UiPanelControl
{
}
