/*
 * Offers a novice character standing in a lobby field a prompt to warp next to the job change NPC,
 * and marks that NPC with an effect. CheckJumpNPC decides whether to show a YesNo window with a
 * checkbox. It uses a per-character PlayerPrefs flag, the field number and level bounds read from
 * constData. A Yes answer sets the shared static m_isJump and requests a map change to coordinates
 * from GetJumpInfo. JumpAfter attaches the marker effect to matching NPCs and clears m_isJump, and
 * EffectLoad can preload the same effect beforehand.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 初心者転職NPCジャンプ管理クラス
/// </summary>
public class JobNPCJampManager
{
	/// <summary>
	/// ジャンプフラグ
	/// </summary>
	static bool m_isJump;

	/// <summary>
	/// 初心者転職の最小レベル
	/// </summary>
	private static int MIN_LV = 5;

	/// <summary>
	/// Upper bound of the level range; like MIN_LV it is overwritten from constData when present,
	/// so the initializer is only a fallback.
	/// </summary>
	private static int MAX_LV = 10;

	/// <summary>
	/// NPC初心者ID
	/// </summary>
	private const int NORVICE_ID = 1;
	/// <summary>
	/// 入口アイコンのワープポイント1
	/// </summary>
	private const string JOB_NPC_JAMP_ENTRANCE_ONE = "JobNPCJampEntrance1";
	/// <summary>
	/// 入口アイコンのワープポイント2
	/// </summary>
	private const string JOB_NPC_JAMP_ENTRANCE_TWO = "JobNPCJampEntrance2";
	/// <summary>
	/// 入口アイコンのワープポイント3
	/// </summary>
	private const string JOB_NPC_JAMP_ENTRANCE_THREE = "JobNPCJampEntrance3";

	/// <summary>
	/// 入口アイコンのエフェクト
	/// </summary>
	private const string EFFECT_ID = "MARKER_W";

	/// <summary>
	/// ジャンプフラグ:プロパティ
	/// </summary>
	public static bool IsJump
	{
		// Reset to false at the start of CheckJumpNPC and at the end of JumpAfter; true only after
		// a Yes answer.
		get { return m_isJump; }
	}

	/// <summary>
	/// 入口アイコンのエフェクトをマップ移動した時の再生
	/// </summary>
	public static IEnumerator JumpAfter()
	{
		//NPCをすべて探す
		NPCController[] npcCtrls = UnityEngine.Object.FindObjectsOfType(typeof(NPCController)) as NPCController[];
		//入口のNPC
		foreach (NPCController npc in npcCtrls)
		{
			//転職NPCのみ
			if (npc.NpcElement.npcType == 8)
			{
				//ワープ先にエフェクトをセット
				EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(EFFECT_ID);
				// Without the effect entry nothing is attached for that NPC, but the flag is still
				// cleared at the end.
				if (ele != null)
				{
					//エフェクトオブジェクトを取得
					GameObject prefab = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(ele));
					//まだロードされていない
					if (prefab == null)
					{
						//ロードするまで待機
						npc.gameObject.SetActive(false);
						// The NPC is hidden during the load and shown again before the prefab
						// lookup is retried.
						yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
						npc.gameObject.SetActive(true);

						//再度、エフェクトオブジェクトを取得
						prefab = EffectManager.inst.GetEffectObject(SceneManager.inst.GetSystemEffectQualityPath(ele));
					}
					// Parented to the NPC with zero local offset and identity world rotation, so
					// the effect sits at the NPC's origin.
					prefab.transform.parent = npc.gameObject.transform;
					prefab.transform.localPosition = Vector3.zero;
					prefab.transform.rotation = Quaternion.identity;
					CommonUtilBase.SetActiveRecursively(prefab, true);
					npc.SetEffectObj(prefab);
				}
			}
		}
		//フラグを戻す
		m_isJump = false;
	}

	/// <summary>
	/// 事前に演出エフェクトをロードしておく
	/// </summary>
	/// <returns></returns>
	public static IEnumerator EffectLoad()
	{
		//ワープ先にエフェクトをセット
		EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(EFFECT_ID);
		if (ele != null)
		{
			// Preloading here lets JumpAfter's first GetEffectObject lookup find the prefab and
			// skip its hide-and-load path.
			yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
		}
	}

	/// <summary>
	/// 初心者転職かどうかをチェックし、飛ばす
	/// </summary>
	/// <param name="fieldNo">フィールド番号</param>
	/// <param name="ps">プレイヤーステータス</param>
	/// <returns></returns>
	public static IEnumerator CheckJumpNPC(int fieldNo, PlayerStatus ps)
	{
		//YESNOのチェックボタンが押されていたら処理を終了
		int flg = PlayerPrefs.GetInt("JobNPCJamp:" + ps.charaNo, -1);
		//フラグを戻す
		m_isJump = false;
		// Any stored value stops further prompts for this character; the value is written either
		// when the checkbox is ticked or by the level/job check below. -1 means nothing is stored
		// yet.
		if (flg != -1)
		{
			yield break;
		}

		//ロビー以外は処理を終了
		if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId 
			|| fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId 
			|| fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
		{
			//転職可能レベルを取得
			ConstElement minLv_ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MIN_LV);
			ConstElement maxLv_ele = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.NOVICE_CHANGE_JOB_MAX_LV);
			if (minLv_ele != null)
			{
				// value[0] must parse as an int; the static fields keep the last loaded bounds
				// across calls.
				MIN_LV = int.Parse(minLv_ele.value[0]);
			}
			if (maxLv_ele != null)
			{
				MAX_LV = int.Parse(maxLv_ele.value[0]);
			}

			//最大レベルを超えているか初心者でなければすでにYNWindowをチェック済みにする
			if (MAX_LV < ps.level || ps.featureNo != NORVICE_ID)
			{
				// Above the max level or not a novice marks the character as handled for good. For
				// example, with MAX_LV 10, level 11 writes 1, so later calls exit at the flag
				// check. A level below MIN_LV is not marked, so the character is checked again
				// later.
				PlayerPrefs.SetInt("JobNPCJamp:" + ps.charaNo, 1);
			}

			// With bounds 5 and 10, a novice at levels 5 through 10 is prompted; level 4 or 11 is
			// not.
			if (MIN_LV <= ps.level && ps.level <= MAX_LV && ps.featureNo == NORVICE_ID)
			{
				//YesNoウィンドウ表示
				UIManager.MainUIVisible = false;
				// Main UI is hidden and play is blocked while the prompt is up; both are restored
				// after it closes, whichever button was pressed.
				SceneManager.invalidGamePlay = true;
				//結果
				bool res = false;
				var yncomp = YesNoWindowWithCheckBox.Create((bool isYes, bool isChecked) =>
					{
						// The checkbox is persisted whenever it is ticked, whether the answer was
						// yes or no.
						res = isYes;
						//チェックボタンが押されていたら
						if (isChecked)
						{
							PlayerPrefs.SetInt("JobNPCJamp:" + ps.charaNo, 1);
						}
					});
				yncomp.SetModal();
				yncomp.SetMsgLabel(StringTable.GetStringTable((StringTable.TableData)2189), StringTable.GetStringTable((StringTable.TableData)2187), StringTable.GetStringTable((StringTable.TableData)2188));
				yncomp.SetButtonLabel(StringTable.GetStringTable((StringTable.TableData)11), StringTable.GetStringTable((StringTable.TableData)12));
				// Waits until the prompt window object is destroyed.
				while (yncomp)
				{
					yield return null;
				}
				UIManager.MainUIVisible = true;
				SceneManager.invalidGamePlay = false;

				//はいを押下したら
				if (res)
				{
					//ジャンプ成功
					m_isJump = true;
					//エリアに入った時の位置
					Vector4 info = GetJumpInfo(fieldNo);
					//ワープコマンド
					GameCommandApi.RequestCommand("mapchange", fieldNo, info.x, info.y, info.z, info.w);
				}
				//いいえを押下したら
				else
				{
					//ジャンプ失敗
					m_isJump = false;
				}
			}
		}
	}

	/// <summary>
	/// ジャンプ情報を取得
	/// </summary>
	/// <returns></returns>
	private static Vector4 GetJumpInfo(int fieldNo)
	{
		// Fields other than the three lobbies return a zero vector.
		Vector4 vec = new Vector4();
		//NPCの近くの座標に移動
		if (fieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
		{
			// value[1] must hold at least four comma-separated numbers, parsed with the invariant
			// culture so a dot decimal separator is expected on any device locale; fewer parts
			// throws.
			string[] temp = GlobalResources.GLOBAL_RESOURCES.constData.Find(JOB_NPC_JAMP_ENTRANCE_ONE).value[1].Split(',');
			vec.x = float.Parse(temp[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(temp[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(temp[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(temp[3], CultureInfo.InvariantCulture);
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyB.fieldId)
		{
			string[] temp = GlobalResources.GLOBAL_RESOURCES.constData.Find(JOB_NPC_JAMP_ENTRANCE_TWO).value[1].Split(',');
			vec.x = float.Parse(temp[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(temp[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(temp[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(temp[3], CultureInfo.InvariantCulture);
		}
		else if (fieldNo == FieldSpecialInfo.SystemFieldLobyC.fieldId)
		{
			string[] temp = GlobalResources.GLOBAL_RESOURCES.constData.Find(JOB_NPC_JAMP_ENTRANCE_THREE).value[1].Split(',');
			vec.x = float.Parse(temp[0], CultureInfo.InvariantCulture);
			vec.y = float.Parse(temp[1], CultureInfo.InvariantCulture);
			vec.z = float.Parse(temp[2], CultureInfo.InvariantCulture);
			vec.w = float.Parse(temp[3], CultureInfo.InvariantCulture);
		}

		return vec;
	}
}
