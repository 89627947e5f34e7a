/*
 * Counts down before a character is deleted and shows the time left on a slider and a whole-second
 * label. When the count reaches zero it sets m_isCountZERO and hides itself. The Stop button or
 * the back key hides it with the flag still false, so the owner can tell expiry from cancelling.
 */
using UnityEngine;
using UGUI;

public class CharacterDeleteCountWindow : UiPanelControl 
{
	[SerializeField]
	private UILabel 		m_TitleLabel;
	[SerializeField]
	private UILabel 		m_CancelButtonLabel;
	[SerializeField]
	private float 	m_CountMax = 0;
	[SerializeField]
	private GameObject 	m_ProgressBar;
	[SerializeField]
	private GameObject 	m_CountLabel;
	[HideInInspector]
	public bool 	   	m_isCountZERO = false;

	/// <summary>
	/// Seconds remaining; Awake loads it from m_CountMax and Update decreases it by frame time.
	/// </summary>
	private float m_Count = 0;

    protected override void Awake()
	{
        base.Awake();
		m_isCountZERO = false;
		m_Count = m_CountMax;

        //フォーカスを指定
        var objList = new System.Collections.Generic.List<GameObject>();
        // The only focus target is the cancel button, reached through its label's parent.
        objList.Add(m_CancelButtonLabel.transform.parent.gameObject);

        var focus = UIFocusableComponent.CreateAndSetFocus(
                             objList.ToArray(),
                             UIFocusableComponent.OperationMode.LIST,
                             this.gameObject
                         );
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "StopButton":
                this.gameObject.SetActive(false);
                break;
        }
    }

    public override void OnBackKey()
    {
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () 
	{
		m_Count -= Time.deltaTime;
		// Slider value is the fraction of time left, from 1 at the start down to 0.
		m_ProgressBar.GetComponent<UISlider>().sliderValue = m_Count / m_CountMax;
		if (m_Count <= 0){
			m_isCountZERO = true;
            this.gameObject.SetActive(false);
		}
		// The label shows whole seconds rounded down: 2.7 s left shows "2".
		string strCount = Mathf.FloorToInt(m_Count).ToString ();
		m_CountLabel.GetComponent<UILabel>().text = strCount;
	}


    void OnGUI()
	{
		// DevelopFlagがオフの時は表示しない
        if (!GameSystemBase.DevelopFlag)
            return;
		// Only when DevelopFlag is on, an on-screen button zeroes the count so the next Update
		// finishes it.
		if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2, 100, 50),"即削除"))
		{
			m_Count = 0;
		}
	}

	public void SetText(string inTitleLabel, string inCancelButtonLabel)
	{
		m_TitleLabel.text = inTitleLabel;
		m_CancelButtonLabel.text = inCancelButtonLabel;
	}
}
