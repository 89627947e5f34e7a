/*
 * Places reward box NPCs in a grid for the floors of one challenge dungeon, keeps the server's
 * reward list current, and opens reward windows for a floor. Create makes the single instance and
 * Awake registers it. Start then runs Init, which reads the box spacing, fetches the list, spawns
 * boxes and adds a portal. Update starts a new fetch every ten seconds, and each fetch ends by
 * spawning boxes for floors that have reward info and no box yet. m_IsCreatingBox keeps spawn
 * passes from overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ChallengeDungeonRewardManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; Create returns this instance when one exists, ignoring the dungeon number it
	/// was given.
	/// </summary>
	public static ChallengeDungeonRewardManager inst;

	private readonly int ONE_ROW_MAX_BOX = 5;
	private readonly float BOX_SPACE = 5.0f;
	/// <summary>
	/// npcData entry used to spawn every reward box.
	/// </summary>
	private readonly int REWARD_BOX_NPC_NO = 637;

	private int m_CDungeonNo;

	private Vector3 m_BoxSpace = Vector3.zero;
	private float m_BoxSpaceX = 5.0f;
	private float m_BoxSpaceZ = 5.0f;

	private ChallengeItemListResponse.BoxInfo[] m_RewardInfos;
	private List<NPCController> m_RewardBoxList;
	private NPCElement m_RewardBoxNpcEle;
	private ChallengeDungeonFloorElement[] m_CDFloorElements;
	/// <summary>
	/// Time of the last reward-list fetch; Update compares against it.
	/// </summary>
	private DateTime m_PrevInfoTime;
	/// <summary>
	/// True while a CreateRewardBoxNpc pass is placing boxes; later passes wait on it.
	/// </summary>
	private bool m_IsCreatingBox;

	private float m_RowSpaceY;
	private int m_FloorFieldNo;

	public int CDungeonNo { get { return m_CDungeonNo; } }
	public ChallengeItemListResponse.BoxInfo[] RewardInfos { get { return m_RewardInfos; } }

	/// <summary>
	/// チャレンジダンジョン報酬マネージャー作成
	/// </summary>
	/// <param name="in_dungeon_no">対象とするチャレンジダンジョンのダンジョン番号</param>
	public static ChallengeDungeonRewardManager Create(int in_dungeon_no)
	{
		if (inst != null) { return inst; }

		var managerObject = new GameObject("ChallengeDungeonRewardManager");
		var mng = managerObject.AddComponent<ChallengeDungeonRewardManager>();

		mng.m_CDungeonNo = in_dungeon_no;
		// Set after AddComponent, so Awake has already run but Start has not yet read this.
		mng.m_CDFloorElements = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(in_dungeon_no);
		return mng;
	}

	private void Awake()
	{
		inst = this;
		m_RewardBoxList = new List<NPCController>();
		m_RewardBoxNpcEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(REWARD_BOX_NPC_NO);
		m_PrevInfoTime = DateTime.Now;
	}

	private IEnumerator Start()
	{
		yield return Init();
	}

	public IEnumerator Init()
	{
		RewardBoxSpaceSet();
		yield return RewardInfoUpdate();

		AddRewardRoomPortal();
	}

	private void RewardBoxSpaceSet()
	{
		// If no entry with floor number 999 exists, m_FloorFieldNo stays 0 and the spacing stays
		// zero, so every box is placed at the centre point.
		var floorEA = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(m_CDungeonNo, 999);
		if (floorEA == null) { return; }    //試練報酬受け取り箱がフィールドExcelにない場合
		m_FloorFieldNo = floorEA.field_no;

		ConstElement ea_sp = null;
		foreach (var e in GlobalResources.GLOBAL_RESOURCES.constData.elements)
		{
			// A matching const row has the field number as text in value[1] and an "x,y,z" spacing
			// list in value[0]; the first match wins.
			if (e.const_name == GameConstants.CHALLE_DUN_REWARD_SPACE && e.value[1] == m_FloorFieldNo.ToString())
			{
				ea_sp = e;
				break;
			}
		}
		if (ea_sp == null) { return; }
		var space_value = ea_sp.value[0].Split(',');

		// InvariantCulture makes '.' the decimal separator whatever the device locale.
		m_BoxSpace.x = float.Parse(space_value[0], CultureInfo.InvariantCulture);
		m_BoxSpace.y = float.Parse(space_value[1], CultureInfo.InvariantCulture);
		m_BoxSpace.z = float.Parse(space_value[2], CultureInfo.InvariantCulture);
	}

	private void Update()
	{
		// RewardInfoUpdate resets the time again when it finishes, so the next poll comes ten
		// seconds after the fetch completes.
		if (DateTime.Now - m_PrevInfoTime >= TimeSpan.FromSeconds(10.0))
		{
			m_PrevInfoTime = DateTime.Now;
			StartCoroutine(RewardInfoUpdate());
		}
	}

	public IEnumerator RewardInfoUpdate()
	{
		yield return CommonApi.ChallengeItemListStart(
			(response) => {
				// A null response keeps the previous list.
				if (response == null || response.infoS == null) { return; }
				m_RewardInfos = response.infoS;
			}
		);
		yield return StartCoroutine(CreateRewardBoxNpc());

		m_PrevInfoTime = DateTime.Now;
	}

	public IEnumerator CreateRewardBoxNpc()
	{
		// A poll and a window close can both start a pass; waiting here lets IsExistFloorBox see
		// boxes from the earlier pass.
		while (m_IsCreatingBox) { yield return null; }
		m_IsCreatingBox = true;

		var center_pos = Vector3.zero;
		var fs = FieldSpecials.Find(GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList, FieldSpecialInfo.FieldSpecialType.CHALLE_DUN_REWARD_BOX, m_FloorFieldNo);
		if (fs != null) { center_pos = fs.Value.pos; }

		var floor_num = m_CDFloorElements.Length;
		// Example with 12 floors: row_num = ceil(12 / 5) = 3; 3 is odd, so center_row = ceil(1.5)
		// = 2. With 4 rows, center_row = 2.5.
		var row_num = (int)Mathf.Ceil((float)floor_num / ONE_ROW_MAX_BOX);

		var center_row = row_num % 2 == 0 ? (row_num / 2) + 0.5f : Mathf.Ceil(row_num / 2.0f);
		// 5 / 2 is integer division, giving 2, so columns j = 0 to 4 sit at offsets 2, 1, 0, -1,
		// -2 times the x spacing.
		var center_no = (int)Mathf.Ceil(ONE_ROW_MAX_BOX / 2);
		for (var i = 0; i < row_num; i++)
		{
			for (var j = 0; j < ONE_ROW_MAX_BOX; j++)
			{
				if (i * ONE_ROW_MAX_BOX + j >= floor_num) { break; }

				var f_id = m_CDFloorElements[i * ONE_ROW_MAX_BOX + j].floor_id;
				// Floors that already have a box, or that have no reward info, are skipped.
				if (IsExistFloorBox(f_id)) { continue; }
				if (GetRewardInfo(f_id) == null) { continue; }

				var pos_x = (center_no - j) * m_BoxSpace.x + center_pos.x;
				// Rows step up in y and back in z as i grows: with 3 rows, row 0 is at -1 * y
				// spacing and +1 * z spacing, and row 2 is the reverse.
				var pos_y = ((i + 1) - center_row) * m_BoxSpace.y + center_pos.y;
				var pos_z = (center_row - (i + 1)) * m_BoxSpace.z + center_pos.z;

				yield return SceneManager.npcManager.AddNPCTask(
					(res) => {
						if (res != null)
						{
							var tr = res.transform;
							tr.position = new Vector3(pos_x, pos_y, pos_z);
							tr.rotation = Quaternion.identity;

							var battle_npc = res as NPCController;
							if (battle_npc != null)
							{
								// GeneralValue holds the floor id; IsExistFloorBox matches on it.
								// Only NPCController results are tracked.
								battle_npc.GeneralValue =f_id;
								m_RewardBoxList.Add(battle_npc);
								battle_npc.SetName(string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_BOX_NPC_NAME), f_id));
							}
						}
					},
					m_RewardBoxNpcEle
				);
			}
		}
		m_IsCreatingBox = false;
	}

	/// <summary>
	/// Returns the first entry for the floor, or null when no list has arrived or none matches.
	/// </summary>
	private ChallengeItemListResponse.BoxInfo? GetRewardInfo(int f_id)
	{
		if (m_RewardInfos != null)
		{
			foreach (var inf in m_RewardInfos)
			{
				if (inf.floor_id == f_id)
				{
					return inf;
				}
			}
		}

		return null;
	}

	private bool IsExistFloorBox(int f_id)
	{
		foreach (var box in m_RewardBoxList)
		{
			if (box.GeneralValue == f_id) { return true; }
		}

		return false;
	}

	public IEnumerator CreateRewardWindow(int f_id)
	{
		var info = GetRewardInfo(f_id);
		if (info == null) { yield break; }
		var info_v = info.Value;

		GameObject win_go;
		// Opened boxes show the bag window and unopened ones show the reward window.
		if (info_v.is_opened)
		{
			win_go = ChallengeDungeonRewardBagWindow.Create(res => { }, f_id).gameObject;
		}
		else
		{
			win_go = ChallengeDungeonRewardWindow.Create(res => { }, f_id).gameObject;
		}

		// A destroyed Unity object tests false, so this waits until the window is gone.
		while (win_go)
		{
			yield return null;
		}

		// 開錠したらAPIを呼んで最新化
		yield return RewardInfoUpdate();
	}

	//特殊ノードに移動
	public void AddRewardRoomPortal()
	{
		var ea = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find(m_CDungeonNo);
		// The portal is placed at the dungeon's portal_pop_pos and targets the last entered field
		// and the dungeon entrance number.
		SceneManager.portalManager.AddNewEvolutionPortal(ea.portal_pop_pos, NetManager.inst.LastEnteredFieldNo, GameConstants.GetDungeonEntranceNo());
	}

	/// <summary>
	/// DEBUG試練報酬受け取り箱作成
	/// </summary>
	public static IEnumerator DebugCreateRewardBoxNpc()
	{
		var center_pos = Vector3.zero;
		var fs = FieldSpecials.Find(GlobalResources.GLOBAL_RESOURCES.fieldSpecialInfoList, FieldSpecialInfo.FieldSpecialType.CHALLE_DUN_REWARD_BOX);
		if (fs != null) { center_pos = fs.Value.pos; }

		// Always uses dungeon 90001 and spawns a box for every floor, with no check for existing
		// boxes or reward info; the boxes are not added to any tracking list.
		ChallengeDungeonFloorElement[] m_CDFloorElements = GlobalResources.GLOBAL_RESOURCES.challeDungeonFloorData.Find(90001);

		var floor_num = m_CDFloorElements.Length;
		var row_num = (int)Mathf.Ceil(floor_num / 5.0f);
		var center_row = row_num % 2 == 0 ? (row_num / 2) + 0.5f : Mathf.Ceil(row_num / 2.0f);
		var center_no = (int)Mathf.Ceil(2);

		var m_BoxSpaceX = 5.0f;
		var m_BoxSpaceZ = 5.0f;
		var m_RowSpaceY = 0.0f;

		ConstElement cons = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_X);
		// Each spacing value comes from its own const entry; missing entries keep the defaults of
		// 5, 5 and 0.
		if (cons != null) { m_BoxSpaceX = float.Parse(cons.value[0], CultureInfo.InvariantCulture); }
		cons = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_Z);
		if (cons != null) { m_BoxSpaceZ = float.Parse(cons.value[0], CultureInfo.InvariantCulture); }
		cons = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.CHALLE_DUN_REWARD_SPACE_Y);
		if (cons != null) { m_RowSpaceY = float.Parse(cons.value[0], CultureInfo.InvariantCulture); }

		var rewardBoxNpcEle = GlobalResources.GLOBAL_RESOURCES.npcData.find(637);
		for (var i = 0; i < row_num; i++)
		{
			for (var j = 0; j < 5; j++)
			{
				if (i * 5 + j >= floor_num) { break; }

				var f_id = m_CDFloorElements[i * 5 + j].floor_id;
				var pos_x = (center_no - j) * m_BoxSpaceX + center_pos.x;
				var pos_z = (center_row - (i + 1)) * m_BoxSpaceZ + center_pos.z;
				var pos_y = ((i + 1) - center_row) * m_RowSpaceY + center_pos.y;

				// Started on NetManager.inst because a static method has no MonoBehaviour of its
				// own to run the coroutine.
				yield return NetManager.inst.StartCoroutine(
					SceneManager.npcManager.AddNPCTask(
						(res) => {
							if (res != null)
							{
								var tr = res.transform;
								tr.position = new Vector3(pos_x, pos_y, pos_z);
								tr.rotation = Quaternion.identity;

								var battle_npc = res as NPCController;
								if (battle_npc != null)
								{
									battle_npc.GeneralValue = f_id;
									battle_npc.SetName(string.Format(StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_REWARD_BOX_NPC_NAME), f_id));
								}
							}
						},
						rewardBoxNpcEle
					)
				);
			}
		}
	}
}
