/*
 * Shows a modal information panel whose body text is the platform information string from
 * AvabelSetting, and reports back through a bool callback when it closes. Create instantiates the
 * prefab under the 2D UI root and stores the callback. Awake fills the title and close labels, and
 * Start fills the body and sets the background collider. Closing by button or back key runs
 * Delete, which calls the callback and destroys the panel.
 */
using UnityEngine;
using Avabel;

public class InformationExec : UiPanelControl
{
    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel CloseLabel;
    [SerializeField]
    private UILabel m_InfoText;
    [SerializeField]
    private UISlicedSprite Background;

    private System.Action<bool> result;

    public static InformationExec Create(System.Action<bool> res)
    {
        var infoWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/TitleWindow/InformationWindow");
        var infoWindowCompment = infoWindow.GetComponent<InformationExec>();
        infoWindowCompment.result = res;
        
        return infoWindowCompment;
    }

    protected override void Awake()
    {
        base.Awake();

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.INFORMATION_TITLE);
        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.INFORMATION_CLOSE);
    }

    // Use this for initialization
    void Start ()
    {
        m_InfoText.text = AvabelSetting.Instance.InfomationOnPlatform;

        // The collider is enabled only when the scaled text height exceeds the background height
        // minus 10; for example, text height 300 against a background of 280 enables it.
        if( m_InfoText.relativeSize.y * m_InfoText.transform.localScale.y <= Background.transform.localScale.y-10){
            Background.GetComponent<Collider>().enabled = false;
        }
        else{    
            Background.GetComponent<Collider>().enabled = true;
        }
    }
    void Delete()
    {
        // The callback gets true only when titleFirstPassFlag is set, and the flag is cleared so
        // later closes pass false; result must have been set by Create first.
        if(NetManager.inst.titleFirstPassFlag){
            NetManager.inst.titleFirstPassFlag = false;
            result(true);
        }
        else{
            result(false);
        }
        DestroyImmediate(this.gameObject);
    }
    #region overrideFunction
    public override void OnChildClick(GameObject component)
    {
        switch(component.name){
            case "CloseButton":
                Delete();
                break;
            default:
                break;
        }
    }
    public override void OnBackKey()
    {
        Delete();
    }
    #endregion
}
