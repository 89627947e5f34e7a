/*
 * Menu that lets the player open either the crystal case screen or the element case screen, in an
 * NPC variant or a main menu variant. A click on either case button hides this menu, disables the
 * back key and keeps a reference to the created screen; Update then closes this menu once that
 * screen has been destroyed. m_isClick latches the first click so a double tap cannot open two
 * screens, except for the help book button, which clears it. On destroy, a child screen that is
 * still alive is destroyed too, and the main menu callback is invoked if one was given.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CaseSelectMenu : UiPanelControl 
{
    [SerializeField]
    private UILabel				m_titleLabel;

    [SerializeField]
    private UILabel				m_crystaCaseButtonLabel;

    [SerializeField]
    private UILabel				m_elementCaseButtonLabel;

	[SerializeField]
	private UILabel				m_closeButtonLabel;

    [SerializeField]
    private GameObject m_helpBookButton;

    /// <summary>
    /// Set by the first handled click; while it is true, further clicks are ignored and Update
    /// watches m_caseMenuObj.
    /// </summary>
    private bool m_isClick;
    /// <summary>
    /// A value greater than 0 selects the NPC variants of the case screens; 0 selects the main menu
    /// variants.
    /// </summary>
    private int	m_npcNo;
    private GameObject m_caseMenuObj;
    /// <summary>
    /// Only set by CreateMainMenu, and invoked from OnDestroy.
    /// </summary>
    private System.Action m_result;
    private HelpBookElement helpBookElement;
    private bool m_backKeyEnable = true;

    public static CaseSelectMenu CreateNPC(int npcNo)
    {
        CaseSelectMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/CaseSelectMenu").GetComponent<CaseSelectMenu>();
        // m_npcNo is only read when a case button is clicked, so setting it after creation is
        // enough.
        menu.m_npcNo = npcNo;

        return menu;
    }

	public static CaseSelectMenu CreateMainMenu(System.Action dst)
	{
		CaseSelectMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/CaseSelectMenu").GetComponent<CaseSelectMenu>();
		menu.m_npcNo = 0;
		menu.m_result = dst;

		return menu;
	}

    protected override void Awake()
    {
        base.Awake();

		this.m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)5485);
		this.m_crystaCaseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4447);
		this.m_elementCaseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5459);
		this.m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);

        // The help book button stays visible only when an enabled invite entry for the crystal
        // case top exists and its help book id resolves to an element.
        ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CrystalcaseTop);
        if (contentInviteElement.HasValue == true)
        {
            if (contentInviteElement.Value.isEnable == true)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
            }
        }

        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        this.m_isClick = false;
        this.m_caseMenuObj = null;
        SetFocus();
    }

    /// <summary>
    /// 子からクリックされた
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (this.m_isClick == true)
        {
            return;
        }

        this.m_isClick = true;

        switch( component.name)
        {
			case "CrystaCaseButton":
                ClickCrystaCase();
				break;

			case "ElementCaseButton":
                ClickElementCase();
				break;

			case "CloseButton":
                ClickClose();
				break;

            // The help book does not close this menu, so the latch is released right away to allow
            // later clicks.
            case "HelpBookButton":
                m_isClick = false;
                OnClickHelpBook();
                break;
        }
    }

    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // The whole menu object is deactivated while the help content is open, and the callback
        // reactivates it whatever the result.
        gameObject.SetActive(false);
        HelpContentExec contentExec = HelpContentExec.Create((res)=>
        {
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    /// <summary>
    /// Unity's overloaded null check makes m_caseMenuObj compare equal to null once that object has
    /// been destroyed, which is what ends this menu.
    /// </summary>
    private void Update()
    {
        // ClickCrystaCase, ClickElementCaseで生成した画面が終了したら、自分も終了する
        if (m_isClick == true && m_caseMenuObj == null)
        {
            ClickClose();
        }
    }

    /// <summary>
    /// Destroying this menu while a case screen is still open takes that screen down with it.
    /// </summary>
    private void OnDestroy()
    {
        if (m_caseMenuObj != null)
        {
            GameObject.Destroy(m_caseMenuObj);
        }

        if (m_result != null)
        {
            m_result();
        }
    }

    public override void OnBackKey()
    {
        if (m_backKeyEnable == true)
        {
            ClickClose();
        }
    }

    private void ClickCrystaCase()
    {
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        // The back key is disabled so it cannot close this hidden menu and, through OnDestroy, the
        // case screen opened above it.
        m_backKeyEnable = false;

        if (m_npcNo > 0)
        {
            this.m_caseMenuObj = CrystalCaseManager.CreateNPC(m_npcNo).gameObject;
        }
        else
        {
            this.m_caseMenuObj = CrystalCaseManager.CreateMainMenu().gameObject;
        }
    }

    private void ClickElementCase()
    {
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
        m_backKeyEnable = false;

        if (m_npcNo > 0)
        {
            this.m_caseMenuObj = ElementCaseManager.CreateNPC(m_npcNo).gameObject;
        }
        else
        {
            this.m_caseMenuObj = ElementCaseManager.CreateMainMenu().gameObject;
        }
    }

    private void ClickClose()
    {
        Destroy(gameObject);
    }

    private void SetFocus() {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Absolute, gameObject);
    }

    /// <summary>
    /// Focus targets are the parents of the button labels, which are used as the button objects;
    /// the help book button is not in the list.
    /// </summary>
    private List<GameObject> GetFocusObjList() {
        var ret = new List<GameObject>();

        ret.Add(m_crystaCaseButtonLabel.transform.parent.gameObject);
        ret.Add(m_elementCaseButtonLabel.transform.parent.gameObject);
        ret.Add(m_closeButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
