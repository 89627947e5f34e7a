/*
 * Runs the help book panel. Awake builds a fixed pool of bars and wires the page and click
 * callbacks, Start collects in ascending order the help numbers whose saved state is not NON, and
 * UpdateBar maps the current page onto the pool. Clicking a bar clears its NEW mark through
 * HelpBookManager and opens the topic in a web view while this panel is hidden; the view's close
 * callback shows the panel again. Closing or the back key calls the result callback before
 * destroying the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HelpBookExec : UiPanelControl
{
  [SerializeField]
  private UILabel m_TitleLabel;

  [SerializeField]
  private UILabel m_CloseButtonLabel;

  [SerializeField]
  private UILabel m_ExplanationLabel;

  [SerializeField]
  private ScrollBarPanel_lambda m_ScrollBarPanel;

  [SerializeField]
  private BarPageControl m_BarPageCtrl;

  [SerializeField]
  private GameObject m_helpBookButton;  // [ヘルプ]ボタン

  private HelpBookElement helpBookElement;  // [ヘルプ]ヘルプブックエレメント

  private GameObject m_BarPrefab;

  /// <summary>
  /// Number of bar objects in the pool, also passed to the page control as the page size.
  /// </summary>
  private readonly int MAX_BAR_COUNT = 10;

  private UIFocusableComponent m_FocusCom;

  private List<HelpItemBar> m_BarList;
  private List<byte> m_ReleaseNoList;

  private Action<bool> m_Result;

  /// <summary>
  /// Instantiates the panel prefab under the 2D UI root and keeps the callback that the close
  /// button and the back key invoke with true.
  /// </summary>
  public static HelpBookExec Create(Action<bool> res)
  {
      var manu = CommonApiBase.CreateUi(
        "UI Root (2D)", "ui/HelpBook/HelpBookMenu").GetComponent<HelpBookExec>();

      manu.m_Result = res;
      return manu;
  }

  // Use this for initialization
  protected override void Awake()
  {
    base.Awake();

    m_BarList = new List<HelpItemBar>();

    m_BarPrefab = (GameObject)Resources.Load("ui/HelpBook/HelpItemBar");
    m_ReleaseNoList = new List<byte>();

    m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELPBOOK);
    m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELPBOOK_CLOSE);
    m_ExplanationLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_HELPBOOK_EXPLANATION);

    // Bars are created before SetFocus because the focus list is built from m_BarList.
    CreateBar();

    // The tutorial movie icon is hidden on iPhone and for every language other than Japanese.
    if (Application.platform == RuntimePlatform.IPhonePlayer || StringTable.languageType != LanguageType.JA)
    {
      base.transform.Find("DescIcon").GetComponent<UISlicedSprite>().enabled = false;
      base.transform.Find("DescIcon").GetComponent<BoxCollider>().enabled = false;
    }

    {
      var element = GlobalResources.GLOBAL_RESOURCES.constData.Find("HelpBookTutorialMovieIconEnabled");
      if (element != null)
      {
        var descIcon = base.transform.Find("DescIcon");

        if( descIcon != null )
        {
          var enable = element.value[0] == "1";
          var sprite = descIcon.GetComponent<UISlicedSprite>();
          // Because of &=, the constant can only switch the icon off and never re-enables what the
          // platform or language check disabled. Any first value other than "1" disables it.
          sprite.enabled &= enable;
          descIcon.GetComponent<Collider>().enabled &= enable;
        }
      }
    }

    m_BarPageCtrl.UpdateFunc = (page) =>
    {
        UpdateBar();
    };

    m_ScrollBarPanel.BarClickFunc = (bar) =>
    {
        ClickBar(bar);
    };

    {
      // The help book button opens one fixed topic chosen by the invite data for the help window.
      // When that entry is missing, disabled or names an unknown topic, the button is hidden and
      // OnClickHelpBook returns at once.
      var helpBookEle = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.HELP);
      if (helpBookEle != null ) {
        if (helpBookEle.Value.isEnable) {
          helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(helpBookEle.Value.help_book_id);
        }
      }

      if (helpBookElement == null) {
        m_helpBookButton.SetActive(false);
      }
    }

    SetFocus();
  }

  void Start()
  {
      // Copying into a SortedList orders the topics by help number, whatever order the dictionary
      // enumerates in.
      var sortedReleaseState = new SortedList<byte, HelpBookManager.ReleaseState>();

      foreach (var data in HelpBookManager.m_inst.HelpFlagDict.GetEnumerable())
      {
          sortedReleaseState.Add(data.Key, data.Value);
      }

      foreach (var pair in sortedReleaseState)
      {
          if (pair.Value == HelpBookManager.ReleaseState.NON)
          {
              continue;
          }

          m_ReleaseNoList.Add(pair.Key);

      }

      // Example: 23 released topics at 10 per page give pages 1 to 3.
      m_BarPageCtrl.CalcMaxPage(m_ReleaseNoList.Count, MAX_BAR_COUNT);
      m_BarPageCtrl.NowPage = 1;

      UpdateBar();
  }

  private void CreateBar()
  {
    for( int i = 0; i < MAX_BAR_COUNT; i++ )
    {
      var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<HelpItemBar>();
      m_ScrollBarPanel.AddBar(bar.gameObject);
      bar.gameObject.SetActive(false);
      m_BarList.Add(bar);
    }

    m_ScrollBarPanel.BarRoot.Reposition();
  }

  private void UpdateBar()
  {
    if( m_ReleaseNoList == null )
    {
      return;
    }

    var helpFlagDictionary = HelpBookManager.m_inst.HelpFlagDict;

    // Pages start at 1. Example: on page 3 of 23 topics the index starts at 20, so bars 0 to 2
    // show topics 20 to 22 and bars 3 to 9 are hidden.
    int index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

    for( int i = 0; i < MAX_BAR_COUNT; i++ )
    {
      int arrayIndex = index + i;

      if( arrayIndex < m_ReleaseNoList.Count )
      {
        var element = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(m_ReleaseNoList[arrayIndex]);

        // A released number with no entry in the help data hides its bar but keeps its slot, so
        // the page shows a gap instead of moving later topics up.
        if( element == null )
        {
          m_BarList[i].gameObject.SetActive(false);
          continue;
        }

        m_BarList[i].gameObject.SetActive(true);
        m_BarList[i].Element = element;

        // Setting ReleaseState also toggles the bar's NEW label.
        m_BarList[i].ReleaseState = helpFlagDictionary[m_ReleaseNoList[arrayIndex]];

        m_BarList[i].SetLabel();
      }
      else
      { // 登録数が最大数以下の場合
        m_BarList[i].gameObject.SetActive(false);
      }
    }

    m_ScrollBarPanel.ScrollReset();
  }

  private void ClickBar(GameObject barObject)
  {
    var helpItemBar = barObject.GetComponent<HelpItemBar>();

    // Opening a NEW topic saves RELEASE to the device and updates the bar, which hides its NEW
    // label. Topics already at RELEASE are not saved again.
    if( helpItemBar.ReleaseState == HelpBookManager.ReleaseState.NEW )
    {
      HelpBookManager.m_inst.HelpFlagSave(helpItemBar.Element.helpNo, HelpBookManager.ReleaseState.RELEASE);
      helpItemBar.ReleaseState = HelpBookManager.ReleaseState.RELEASE;
    }

    var item = HelpContentExec.Create( (result) => { this.gameObject.SetActive(true); }, helpItemBar.Element);
    // The panel is hidden rather than destroyed, so its page survives while the web view is open.
    // The view's callback reactivates it.
    this.gameObject.SetActive(false);
  }

  public override void OnChildClick(GameObject component)
  {
    // Dispatches on the clicked object's name, so these strings must match the GameObject names in
    // the prefab.
    switch(component.name)
    {
      case "CloseButton":
        // The result callback runs before the panel is destroyed immediately; OnBackKey follows
        // the same order.
        m_Result(true);
        DestroyImmediate(gameObject);
        break;

      case "DescIcon":
        this.gameObject.SetActive(false);
        // The coroutine runs on a shared runner because a coroutine on this component would stop
        // when the line above deactivates its GameObject.
        CommonUtilBase.StartCoroutine(StartTutorialMovieMenu());
        break;

      case "HelpBookButton":
        OnClickHelpBook();
        break;
    }
  }

  private void OnClickHelpBook()
  {
    if( helpBookElement == null ) {
      return;
    }

    this.gameObject.SetActive(false);

    var item = HelpContentExec.Create( (result) => { this.gameObject.SetActive(true); }, helpBookElement);
  }

  public override void OnBackKey()
  {
    m_Result(true);
    DestroyImmediate(gameObject);
  }

  private void SetFocus()
  {
    // Focus is keyboard-only, and the list includes all pooled bars, even those hidden on the
    // current page.
    m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
      UIFocusableComponent.OperationMode.KEYBOARD_ONLY, gameObject);

    // The cancel key moves focus to the close button instead of closing the panel.
    m_FocusCom.onCancelKeyAction = () =>
    {
      m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
    };
  }

  private List<GameObject> GetFocusObjList()
  {
    List<GameObject> objList = new List<GameObject>();

    foreach (var bar in m_BarList)
    {
      objList.Add(bar.gameObject);
    }
    objList.AddRange(m_BarPageCtrl.GetFocusObjList());
    // The close button is the label's parent object, the same object the cancel key selects.
    objList.Add(m_CloseButtonLabel.transform.parent.gameObject);

    return objList;
  }

  private IEnumerator StartTutorialMovieMenu()
  {
    var menu = TutorialMovieMenu.Create();
    // Unity's overloaded comparison makes a destroyed menu equal null, so this waits one frame at
    // a time until the movie menu is gone and then shows the help book again.
    while(menu != null)
    {
      yield return null;
    }

    gameObject.SetActive(true);
  }
}
