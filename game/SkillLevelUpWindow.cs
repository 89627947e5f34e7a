/*
 * Popup for confirming and learning the next level of a skill. Create instantiates the prefab
 * under the 2D UI root, and InfoUpdate fills the name, level, icon, SP cost, description and the
 * needed versus owned job experience. Pressing Learn runs the LearnTask coroutine, which checks
 * level, prerequisite and experience, asks for confirmation and sends the learn request. After a
 * successful request it updates the job's stored master skill and any shortcuts holding the skill,
 * then reports OK to the m_Result callback and destroys the window. Back and the back key report
 * CANCEL, and isClickEnable blocks repeated clicks while an action runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SkillLevelUpWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;//タイトルラベル
	[SerializeField]
	private UILabel m_LearnButtonLabel;//習得ボタンのラベル
	[SerializeField]
	private UILabel m_BackButtonLabel;//戻るボタンのラベル
	[SerializeField]
	private UILabel m_SkillDetailLabel;//スキルの説明文
	[SerializeField]
	private UILabel m_SkillNameLabel;//スキルの名前
	[SerializeField]
	private UILabel m_SkillLevelLabel;//スキルのLv
	[SerializeField]
	private UILabel m_SkillSpLabel;//スキルのSP
	[SerializeField]
	private UILabel m_SkillLvTextLabel;//スキルのレベル
	[SerializeField]
	private UISprite m_SkillTexture;//スキルのテクスチャ
	[SerializeField]
	private GameObject m_DetailWindow;//詳細のウインドウ

	[SerializeField]
	private UILabel m_PossessionJexpLabel;

	[SerializeField]
	private UILabel m_PossessionJexpTextLabel;

	[SerializeField]
	private UILabel m_NeedJexpLabel;

	[SerializeField]
	private UILabel m_NeedJexpTextLabel;

	/// <summary>
	/// Raised with false just before the window hides itself to show a requirement message, and
	/// with true once that message is dismissed.
	/// </summary>
	public event OnOffEventHandler OnOffEvent;
	public delegate void OnOffEventHandler(bool enable);

    /// <summary>
    /// ポップアップ発生時にセットするコンポーネント
    /// </summary>
    public SkillBranchWindow BranchWindow { get; set; }

    private SkillItemElement m_SelectSkill;
	public SkillItemElement SelectSkill{
		get{ return m_SelectSkill; }
	}
	/// <summary>
	/// Job number captured from SkillWindowManager in InfoUpdate; LearnTask uses it to match the
	/// job storage entry.
	/// </summary>
	private int job_id;
	private System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// True while a Learn or Back action is running; every path that leaves the window open resets
	/// it to false.
	/// </summary>
	private bool isClickEnable = false;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// nextEle must be non-null, because Init passes it to InfoUpdate, which reads its fields
	/// directly.
	/// </summary>
	public static SkillLevelUpWindow Create(System.Action<GameConstants.WindowResult> result,SkillItemElement nextEle){
		SkillLevelUpWindow win = CommonApiBase.CreateUi("UI Root (2D)","ui/SkillWindow/SkillLevelUpWindow").GetComponent<SkillLevelUpWindow>();
		win.Init(result,nextEle);

		return win;
	}

	/// <summary>
	/// Skips Init, so no skill is selected until InfoUpdate is called; the back button is hidden
	/// and the learn button is moved to local x 0.
	/// </summary>
	public static SkillLevelUpWindow Create(System.Action<GameConstants.WindowResult> result){
		SkillLevelUpWindow win = CommonApiBase.CreateUi("UI Root (2D)","ui/SkillWindow/SkillLevelUpWindow").GetComponent<SkillLevelUpWindow>();
		win.m_Result = result;
		win.m_BackButtonLabel.transform.parent.gameObject.SetActive (false);
		TransformExtend.SetLocalPosX (win.m_LearnButtonLabel.transform.parent,0);
		return win;
	}

	protected override void Awake ()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(145);
		m_LearnButtonLabel.text = StringTable.GetStringTable(146);
		m_BackButtonLabel.text = StringTable.GetStringTable(1);
		m_NeedJexpTextLabel.text = StringTable.GetStringTable (125) +":";
		m_PossessionJexpTextLabel.text = StringTable.GetStringTable(141) + ":";

		// Awake runs when the prefab is instantiated, so focus is set up before Init or InfoUpdate
		// runs.
		SetFocus ();
	}

	private void Init(System.Action<GameConstants.WindowResult> result,SkillItemElement nextEle){
		m_Result = result;
        InfoUpdate(nextEle);
	}

	public void InfoUpdate(SkillItemElement nextEle){
		m_SelectSkill = nextEle;
		job_id = SkillWindowManager.m_inst.NumJobNo;
		m_SkillNameLabel.text = m_SelectSkill.japanese_name;
		m_SkillLevelLabel.text = m_SelectSkill.skill_level.ToString();
		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture,m_SelectSkill.icon_texture_name);
		// The SP label appears only for SP-trigger skills whose charge-0 normal skill exists in
		// the skill data.
		if ((SkillItemElement.SkillTrigger)m_SelectSkill.trigger == SkillItemElement.SkillTrigger.SP) {
			SkillElement element = GlobalResources.GLOBAL_RESOURCES.skillData.find (m_SelectSkill.charge0_normal_skill_id);
			if (element != null) {
				m_SkillSpLabel.enabled = true;
				m_SkillSpLabel.text = string.Format (StringTable.GetStringTable (118), element.consume_skill_point);
			} else {
				m_SkillSpLabel.enabled = false;
			}
		}else{
			m_SkillSpLabel.enabled = false;
		}
		m_SkillDetailLabel.text = DetailTextSet();
		// The collider is enabled only when the scaled text is taller than the window scale minus
		// 10, e.g. height 40 at scale 2 gives 80, which is at most 90 in a window of 100, so the
		// collider stays off; height 50 gives 100 and turns it on.
		if(m_SkillDetailLabel.relativeSize.y * m_SkillDetailLabel.transform.localScale.y <= m_DetailWindow.transform.localScale.y - 10){
			m_DetailWindow.GetComponent<Collider>().enabled = false;
		}else{
			m_DetailWindow.GetComponent<Collider>().enabled = true;
		}
		m_NeedJexpLabel.text = nextEle.costPoint.ToString ();

		int possessionJexp = PlayerController.inst.playerStatus.jobExperience;

		// When the cost exceeds the owned experience, both the amount and its caption get a color
		// tag prefix.
		if (nextEle.costPoint > possessionJexp) {
			m_PossessionJexpLabel.text = "[FF0000]"+possessionJexp.ToString ();
			m_PossessionJexpTextLabel.text = "[FF0000]" + StringTable.GetStringTable(141) + ":";
		} else {
			m_PossessionJexpLabel.text = possessionJexp.ToString ();
			m_PossessionJexpTextLabel.text = StringTable.GetStringTable(141) + ":";
		}
	}

	public string DetailTextSet(){
		string resultStr = string.Empty;
		// The level-up condition text comes first, followed by the skill description.
		SkillDescription description = new SkillDescription (m_SelectSkill);
		resultStr += description.GetLevelUpCondition ();
		resultStr += description.GetDescriptionText ();
		return resultStr;
	}

	IEnumerator LearnTask(){

		if (m_SelectSkill == null) {
			isClickEnable = false;
			yield break;
		}

		string limit = string.Empty;

		// Checks run in order (level, prerequisite, job experience), and only the first failing
		// one produces a message.
		if (m_SelectSkill.limitLv > (int)PlayerController.inst.playerStatus.level) {
			limit = StringTable.GetStringTable ((int)StringTable.IngameString.NoMatchLvText);
		} else if (!SkillWindowManager.m_inst.IsPreconditionSkill (m_SelectSkill.precondition_skill_item_no)) {
			SkillItemElement ele = SkillWindowManager.m_inst.GetPreconditionSkill (m_SelectSkill.precondition_skill_item_no);
			// If the prerequisite skill cannot be found, the message is formatted with an empty
			// name.
			if (ele != null) 
				limit = string.Format (StringTable.GetStringTable ((int)StringTable.IngameString.NoPreSkillText), (ele.japanese_name + "Lv" + ele.skill_level + "\n"));
			else
				limit = string.Format (StringTable.GetStringTable ((int)StringTable.IngameString.NoPreSkillText), string.Empty);
		} else if (m_SelectSkill.costPoint > (int)PlayerController.inst.playerStatus.jobExperience) {
			limit = StringTable.GetStringTable ((int)StringTable.IngameString.NoJExpText);
		}

		if (limit != string.Empty) {
			if(OnOffEvent != null) OnOffEvent (false);
			// The window is hidden, not destroyed; the OK callback shows it again and re-enables
			// clicks so the player can retry.
			gameObject.SetActive (false);
			OkWindowExec.Create ((bool isOk) => {
				gameObject.SetActive(true);
				if(OnOffEvent != null) OnOffEvent (true);
				isClickEnable = false;
				return;
			}
			, StringTable.GetStringTable((int)StringTable.IngameString.DashSkillPoint)
			, limit);

		} else {
			bool? yes_no = null;
			YesNoExec.Create ((bool isYes) => {
				yes_no = isYes;
				return;
			}, StringTable.GetStringTable((int)StringTable.IngameString.DashSkillPoint)
			, StringTable.GetStringTable((int)StringTable.IngameString.ConfirmLearnText) + string.Format(StringTable.GetStringTable(140),m_SelectSkill.japanese_name,m_SelectSkill.skill_level));

			// Polls once per frame until the dialog callback sets yes_no.
			while (!yes_no.HasValue) {
				yield return null;
			}

			// If the player declines, the window stays open and clicks are re-enabled.
			if(!yes_no.HasValue || !yes_no.Value){
				isClickEnable = false;
				yield break;
			}

			CommonUtilBase.CreateConnectDialog ();
			ServerApiResult s_result = ServerApiResult.ServerApiResultNull;

			// The coroutine waits for the request; if the callback never assigns s_result, it
			// stays ServerApiResultNull and takes the failure branch.
			yield return CommonApi.LerningSkillLernStart (
				(ServerApiResult res)=>{
					s_result = res;
				},m_SelectSkill.skill_item_no);

			if (s_result == ServerApiResult.ServerApiResultOK) {
				UISoundManager.PlaySound (UISoundManager.SoundType.SkillLearn);
				// Looks up entries one level below, e.g. learning Lv3 searches for the Lv2 entries
				// of the same skill item.
				List<SkillItemElement> _eles = SkillWindowManager.m_inst.FindTargetLevelSkill(m_SelectSkill.skill_item_no , m_SelectSkill.skill_level-1);
				bool isMaster = false;
				if(_eles != null){
					// If this job's stored master skill item is among those entries, isMaster
					// becomes true and the storage is then pointed at the new skill item; the
					// modify result is ignored.
					yield return CommonApi.GetJobStrageList ((JobStrageRespons.JobStrageInfo[] res)=>{
						foreach(var info in res){
							if(job_id == info.job_no){
								if(_eles.Find(
									item =>{
										return item.skill_item_no == info.master_skillitem_no;
									}
								) != null){
									isMaster = true;
									break;
								}
							}
						}
					});
				}
				if(isMaster){
					yield return CommonApi.ModifyJobStrageInfo (
						(ServerApiResult res)=>{},
						job_id,
						m_SelectSkill.skill_item_no);
				}
	
				// Starting from the level-one skill, collects every node of its tree and
				// overwrites each shortcut slot holding any of them with the new level's data;
				// slots change only when the charge-0 skill exists.
				SkillItemElement _ele = GlobalResources.GLOBAL_RESOURCES.skillItemData.GetLevelOneSkill(m_SelectSkill.skill_item_no);
				List<SkillItemElement> nodeSkills = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(_ele.skill_item_no);
				List<int> indexs = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(nodeSkills);
				SkillElement element = GlobalResources.GLOBAL_RESOURCES.skillData.find (m_SelectSkill.charge0_normal_skill_id);

				if(indexs.Count > 0 && element != null){
					SkillInfo info = new SkillInfo (m_SelectSkill.japanese_name, m_SelectSkill.skill_level, element.consume_skill_point, m_SelectSkill.icon_texture_name);

					info.skillNo = element.skill_no;
					info.skillItemNo = m_SelectSkill.skill_item_no;

					SkillShortcutData data = new SkillShortcutData (new SkillInstance (m_SelectSkill), info);

					foreach(int index in indexs)
						ShortCutManager.m_inst.ShortcutSave<SkillShortcutData>(data,ShortcutKind.Skill,index,m_SelectSkill.skill_item_no.ToString());

					ShortCutManager.m_inst.ShortCutButtonUpdate();
				}

				CommonUtilBase.DeleteConnectDialog();
				// The window reports OK and is destroyed only after the player dismisses the
				// success message.
				OkWindowExec.Create((bool isOk) => {
					m_Result(GameConstants.WindowResult.OK);
					Destroy(gameObject);
				},StringTable.GetStringTable((int)StringTable.IngameString.DashSkillPoint)
				, StringTable.GetStringTable((int)StringTable.IngameString.SuccessSkill));
			} else {
				CommonUtilBase.DeleteConnectDialog();
				// On failure, dismissing the message calls Close, which reports CANCEL.
				OkWindowExec.Create((bool isOk) => {

					Close();
			},StringTable.GetStringTable((int)StringTable.IngameString.DashSkillPoint)
			, StringTable.GetStringTable((int)StringTable.IngameString.CantLearnSkill));
			}
		}
	}

    public void Close()
	{
		// m_Result must be set before this runs; both Create overloads assign it.
		m_Result(GameConstants.WindowResult.CANCEL);
		Destroy(gameObject);
	}

	/// <summary>
	/// ボタンが押されたときのイベント
	/// </summary>
	/// <param name="component">押されたボタン</param>
	public override void OnChildClick(GameObject component)
	{   
		// Runs as a coroutine so Learn can wait on dialogs and the server without blocking.
		StartCoroutine (OnClickTask (component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked GameObject's name; any other name does nothing.
		switch (component.name) {
		case "LearnButton":
			// Ignores the click while an earlier Learn or Back action is still running.
			if (isClickEnable)
				yield break;

			isClickEnable = true;
			yield return LearnTask ();
			break;
		case "BackButton":
			if (isClickEnable)
				yield break;
			
			isClickEnable = true;
			Close ();

			break;
		}
	}

	/// <summary>
	/// Backボタンが押された時のイベント
	/// </summary>
	public override void OnBackKey(){
		// While an overlay panel exists the back key is ignored here, leaving it to the overlay.
		if (OverlayUiPanelControl.isExist)
			return;
		Close ();
	}

	private void SetFocus()
	{
		// Only the Learn and Back buttons are focusable, reached through their label parents.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.BOTH, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
            // The cancel key hands focus back to the branch window when one is set; otherwise it
            // does nothing.
            if(BranchWindow != null){
                BranchWindow.ReqFocus();
            }
		};
	}

	/// <summary>
	/// フォーカスを当てるオブジェクトのリストを返す
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret_list = new List<GameObject>();
		ret_list.Add(m_LearnButtonLabel.transform.parent.gameObject);
		ret_list.Add(m_BackButtonLabel.transform.parent.gameObject);

		return ret_list;
	}

	/// <summary>
	/// 外部スクリプトからフォーカスを要求
	/// </summary>
	public void ReqFocus()
	{
		// Hands the focus component created in Awake to UIFocusManager.
		UIFocusManager.RequestFocus(m_FocusCom);
	}
}
