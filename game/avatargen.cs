/*
 * Builds avatar models by loading equipment, face and hair prefabs one after another, then merging
 * their skinned meshes onto a single base skeleton. AvatarGenerateStart runs AvatarGenerateTask,
 * which resolves item and type ids to resource paths and chains the loads. Any failed load blocks
 * most of the loads after it. The task then hands the prefabs to AvatarMerge, which combines the
 * meshes, recolours the vertices, builds the materials and attaches weapons and accessories to
 * bones. Shared static state includes a lazily built bone-name cache, a hidden persistent
 * workspace, and template instances that PrepareLODObjectTask must create before
 * GetTempAvatarModel uses them.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class avatargen {

/// <summary>
/// Running total of AvatarGenerateTask starts. It counts requests, not successful merges, and is
/// only cleared by ResetGeneratedCount.
/// </summary>
public static int countGenerated { get { return m_countGenerated; } }
public static void ResetGeneratedCount(){
	m_countGenerated = 0;
}
public static void AddGeneratedCount(){
	m_countGenerated += 1;
}

public static GameObject GetNullAvatarModel(){
	return GameObject.Instantiate(basePrefab);
}

/// <summary>
/// Loads the male template and then the female template in sequence. A load that reports an error,
/// or returns null or a destroyed object, falls back to basePrefab. Each result is instantiated
/// once, deactivated and kept across scene loads so it can serve as the master for
/// GetTempAvatarModel.
/// </summary>
public static System.Collections.IEnumerator PrepareLODObjectTask(){
	yield return AssetBundleManager.LoadResourceStart(
			(error_text, mPrefab) => {
				if(string.IsNullOrEmpty(error_text) == false || !(bool)mPrefab){
					mPrefab = basePrefab;
				}
				maleTempAvatarMaster = (GameObject)GameObject.Instantiate(mPrefab);
				maleTempAvatarMaster.SetActive(false);
				GameObject.DontDestroyOnLoad(maleTempAvatarMaster);
				return;
			},
			maleTempAvatarPath,
			AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL);
	yield return AssetBundleManager.LoadResourceStart(
			(error_text, mPrefab) => {
				if(string.IsNullOrEmpty(error_text) == false || !(bool)mPrefab){
					mPrefab = basePrefab;
				}
				femaleTempAvatarMaster = (GameObject)GameObject.Instantiate(mPrefab);
				femaleTempAvatarMaster.SetActive(false);
				GameObject.DontDestroyOnLoad(femaleTempAvatarMaster);
				return;
			},
			femaleTempAvatarPath,
			AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL);
}
/// <summary>
/// sexNo 0 and 1 clone the masters made by PrepareLODObjectTask, so that task must have finished
/// first. Any other value, such as EmptyAvatarSexNo, gets a plain base model. The clone is
/// activated because its master is stored inactive.
/// </summary>
public static GameObject GetTempAvatarModel(int sexNo){
	GameObject bm = null;
	if(sexNo == 0){
		bm = GameObject.Instantiate(maleTempAvatarMaster);
	}
	else if(sexNo == 1){
		bm = GameObject.Instantiate(femaleTempAvatarMaster);
	}
	else{
		bm = GetNullAvatarModel();
	}
	bm.SetActive(true);
	return bm;
}

public static Coroutine AvatarGenerateStart(System.Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, bool useLowQuality, AssetBundleManager.LOAD_PRIORITY loadPriority = AssetBundleManager.LOAD_PRIORITY.NORMAL){
	// The task receives a clone of ava, so the id and colour fields it reads are those of the
	// object returned by Clone, and the same copy is passed to the callback.
	return CommonUtilBase.StartCoroutine(AvatarGenerateTask(act, (AvatarDisplay)ava.Clone(), ownerPlayer, useLowQuality, loadPriority));
}
/// <summary>
/// Every exit calls act exactly once: with null when ownerPlayer is gone or when a low-priority
/// load failed, and otherwise through AvatarMerge. Loads run one at a time, and error_text keeps
/// the most recent load's error, which gates most of the loads after it.
/// </summary>
private static System.Collections.IEnumerator AvatarGenerateTask(System.Action<GameObject, AvatarDisplay> act, AvatarDisplay ava, GameObject ownerPlayer, bool useLowQuality, AssetBundleManager.LOAD_PRIORITY loadPriority){
	// 一応来客人数をカウント
	AddGeneratedCount();
	string error_text = null;

	UnityEngine.Object tops_prefab 	= null;
	UnityEngine.Object botoms_prefab 	= null;
	UnityEngine.Object head_prefab 	= null;
	UnityEngine.Object face_prefab 	= null;
	UnityEngine.Object hair_prefab 	= null;
	UnityEngine.Object righthand_prefab = null;
	UnityEngine.Object lefthand_prefab 	= null;
	UnityEngine.Object acc1_prefab 		= null;
	UnityEngine.Object acc2_prefab 		= null;
	UnityEngine.Object acc3_prefab 		= null;
	UnityEngine.Object acc4_prefab 		= null;

	// Set from the tops item's sub kind. 1 skips the bottoms and head models, 2 skips the head
	// model, and 3 skips bottoms. 1 and 2 also make the head and hair checks read the tops item
	// instead of the head item.
	int toolType = 0;
	// Starts true and is only ever ANDed, so any equipped item that disallows the wig turns it
	// off. AvatarMerge then drops renderers named "hairdel".
	bool isHairWigDisp = true;

	// 身体
	{
		// 服を取得.
		long item_id = ava.tops_id_org > 0 ? ava.tops_id_org : AvatarUtilBase.GetDefaultTopsId(ava.sex_no);

		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find((int)item_id);
		string path = item != null ? item.GetModelPath(ava.sex_no) : null;

		if (path != null)
		{
			isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);

			if(item != null){
				switch((ItemElementBase.NewItemSubKind)item.itemsubKind){
				case ItemElementBase.NewItemSubKind.DEF_TOP+1:
				case ItemElementBase.NewItemSubKind.DEF_OPTION_OVERALL+1:
					toolType = 1;
					break;
				case ItemElementBase.NewItemSubKind.DEF_TFOOT+1:
					toolType = 2;
					break;
				case ItemElementBase.NewItemSubKind.DEF_FACE+1:
					toolType = 3;
					break;
				default:
					break;
				}
			}

			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					tops_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
	}

	// Unity's bool conversion is false for both null and a destroyed owner, so a despawned owner
	// ends the task with a null model between every load step.
	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	{
		// 下半身、下着
		long item_id = ava.bottoms_id_org > 0 ? ava.bottoms_id_org : AvatarUtilBase.GetDefaultBottomsId(ava.sex_no);


		ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find((int)item_id);
		string path = item != null ? item.GetModelPath(ava.sex_no) : string.Empty;

		isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);

		// toolType 1 or 3 suppresses the bottoms model. An error from the tops load also skips
		// this step.
		if (path != null && toolType != 1 && toolType != 3 && string.IsNullOrEmpty(error_text))
		{
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					botoms_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}

	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	{
		ItemElement helmet_item = null;
		long item_id = 0;
		bool isFaceDisp = true;
		// Picks the item whose flags decide whether the face and hair are shown: the head item for
		// toolType 0 or 3, otherwise the tops item. A missing item counts as showing both.
		if(toolType == 0 || toolType == 3){
			item_id = ava.head_id_org > 0 ? ava.head_id_org : AvatarUtilBase.GetDefaultFaceId(ava.sex_no);
			helmet_item = GlobalResources.GLOBAL_RESOURCES.itemData.find((int)item_id);
		}
		else{
			item_id = ava.tops_id_org > 0 ? ava.tops_id_org : AvatarUtilBase.GetDefaultTopsId(ava.sex_no);
			helmet_item = GlobalResources.GLOBAL_RESOURCES.itemData.find((int)item_id);
		}
		if(helmet_item != null){
			isHairWigDisp = isHairWigDisp && helmet_item.isHairWigDisp;
		}

		isHairWigDisp = isHairWigDisp && (helmet_item == null ? true : helmet_item.isHairWigDisp);

		isFaceDisp = (helmet_item == null ? true : helmet_item.isFaceDisp);

		if(isFaceDisp && string.IsNullOrEmpty(error_text)){
			//顔テクスチャを探す
			int chara_margin = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.FindIndex(item => item.id == ava.face_id_org);
			string path = chara_margin >= 0 ? GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList[chara_margin].resourcePath : string.Empty;
			if(path != null){
				yield return AssetBundleManager.LoadResourceStart(
					(error_text2, mPrefab) => {
						error_text = error_text2;
						face_prefab = mPrefab;
					},
					path,
					AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
			}
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// 頭.
	if(ava.head_id != 0 && string.IsNullOrEmpty(error_text)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.head_id_org);

		isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);

		string path = item != null ? item.GetModelPath(ava.sex_no) : null;

		if(path != null && toolType != 1 && toolType != 2){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					head_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// アクセサリーＡ.
	var isContainHead = false;
	List<int> modelGroupIdList = new List<int>();
	if(ava.acce1_id != 0 && string.IsNullOrEmpty(error_text) && !IsDuplicateModelGroupId(ava.acce1_id_org, modelGroupIdList)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce1_id_org);
		string path = item.GetModelPath(ava.sex_no);

		if(path != null){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					acc1_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
		// Flags are applied only when the prefab actually loaded, so a failed or skipped load
		// neither hides hair nor affects the wig flag.
		if(acc1_prefab){
			isContainHead |= (item.isHairDisp == 0);
			isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// アクセサリーＢ.
	if(ava.acce2_id_org != 0 && string.IsNullOrEmpty(error_text) && !IsDuplicateModelGroupId(ava.acce2_id_org, modelGroupIdList)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce2_id_org);
		string path = item.GetModelPath(ava.sex_no);

		if(path != null){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					acc2_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
		if(acc2_prefab){
			isContainHead |= (item.isHairDisp == 0);
			isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// アクセサリーＣ.
	if(ava.acce3_id_org != 0 && string.IsNullOrEmpty(error_text) && !IsDuplicateModelGroupId(ava.acce3_id_org, modelGroupIdList)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce3_id_org);
		string path = item.GetModelPath(ava.sex_no);

		if(path != null){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					acc3_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
		if(acc3_prefab){
			isContainHead |= (item.isHairDisp == 0);
			isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// アクセサリーＤ.
	if(ava.acce4_id_org != 0 && string.IsNullOrEmpty(error_text) && !IsDuplicateModelGroupId(ava.acce4_id_org, modelGroupIdList)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.acce4_id_org);
		string path = item.GetModelPath(ava.sex_no);

		if(path != null){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					acc4_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
		if(acc4_prefab){
			isContainHead |= (item.isHairDisp == 0);
			isHairWigDisp = isHairWigDisp && (item == null ? true : item.isHairWigDisp);
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// 帽子などで頭が隠れない場合、かつ、髪留め系を選択している場合に髪型アセットバンドルモデルを生成.
	if(!isContainHead){
		ItemElement helmet_item = null;
		byte isHairDisp = 1;

		if(toolType == 0 || toolType == 3){
			isHairDisp = (helmet_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.head_id_org)) != null 
				? helmet_item.isHairDisp : (byte)0;
		}
		else{
			isHairDisp = (helmet_item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.tops_id_org)) != null
				? helmet_item.isHairDisp : (byte)0;
		}

		isHairWigDisp = isHairWigDisp && (helmet_item == null ? true : helmet_item.isHairWigDisp);

		// 帽子が空だと髪型が出るため、帽子制約とする.
		if( (head_prefab == null && (toolType == 0 || toolType == 3)) || isHairDisp == 1 ){
			int chara_margin = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.FindIndex(item => item.id == ava.hair_id_org);
			string path = chara_margin >= 0 ? GlobalResources.GLOBAL_RESOURCES.charaHairTypeList[chara_margin].resourcePath : string.Empty;
			if(path != null && string.IsNullOrEmpty(error_text)){
				yield return AssetBundleManager.LoadResourceStart(
					(error_text2, mPrefab) => {
						error_text = error_text2;
						hair_prefab = mPrefab;
					},
					path,
					AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
			}
		}
	}

	// 武器
	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// 右手.
	if(ava.rightweapon_id_org != 0 && string.IsNullOrEmpty(error_text)){
		var item = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.rightweapon_id_org);
		string path = item != null ? item.GetModelPath(ava.sex_no) : null;
		if(path != null){
			yield return AssetBundleManager.LoadResourceStart(
				(error_text2, mPrefab) => {
					error_text = error_text2;
					righthand_prefab = mPrefab;
				},
				path,
				AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
		}
	}

	// 左手.
	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// The left weapon is loaded only when both hand items exist and either both allow dual equip,
	// or the left is a shield and the right allows dual equip. Otherwise the left hand stays
	// empty.
	if(ava.leftweapon_id_org != 0 && string.IsNullOrEmpty(error_text)){
		bool isWeaponSwitch = false;
		var itemL = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.leftweapon_id_org);
		var itemR = GlobalResources.GLOBAL_RESOURCES.itemData.find(ava.rightweapon_id_org);
		if(itemL != null && itemR != null){
			isWeaponSwitch = itemR.dualEquip && itemL.dualEquip; // 二刀流
			isWeaponSwitch |= (itemL.isShield && itemR.dualEquip); // 盾
		}

		if(isWeaponSwitch){
			string path = itemL.GetModelPath(ava.sex_no);
		
			if(path != null){
				yield return AssetBundleManager.LoadResourceStart(
					(error_text2, mPrefab) => {
						error_text = error_text2;
						lefthand_prefab = mPrefab;
					},
					path,
					AssetBundleManager.UnloadTiming.FewSecondsLater, loadPriority);
			}
		}
	}

	if(!ownerPlayer){
		act(null, ava);
		yield break;
	}
	// Only low-priority requests give up on an error. Other priorities still merge whatever parts
	// loaded before the failure.
	if(loadPriority == AssetBundleManager.LOAD_PRIORITY.LOW && string.IsNullOrEmpty(error_text) == false){
		act(null, ava);
		yield break;
	}
	// Order matters: AvatarMerge takes bottoms, tops, head, hair and face as parts_a through
	// parts_e. The casts assume each loaded object is a GameObject or null.
	yield return CommonUtilBase.StartCoroutine(
		AvatarMerge(act, ava,
			(GameObject)botoms_prefab,
			(GameObject)tops_prefab,
			(GameObject)head_prefab,
			(GameObject)hair_prefab,
			(GameObject)face_prefab,
			(GameObject)righthand_prefab,
			(GameObject)lefthand_prefab,
			(GameObject)acc1_prefab,
			(GameObject)acc2_prefab,
			(GameObject)acc3_prefab,
			(GameObject)acc4_prefab,
			isHairWigDisp
		));
}


/// <summary>
/// Returns true, so the caller skips the accessory, when the item is unknown or its non-zero group
/// is already listed. Otherwise it records the group and returns false. Group 0 is never a
/// duplicate. Example: acc1 in group 5 adds 5, then acc2 in group 5 returns true.
/// </summary>
private static bool IsDuplicateModelGroupId(int itemId, List<int> modelGroupIdList){
	ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemId);
	if(item == null){
		return true;
	}
	if(item.modelGroupID != 0 && modelGroupIdList.Contains(item.modelGroupID)){
		return true;
	}else{
		modelGroupIdList.Add(item.modelGroupID);
		return false;
	}
}

/// <summary>
/// Built once from the first merged base model. The indices are reused for every later base
/// instance, which relies on all of them coming from the same basePrefab with the same bone order.
/// </summary>
protected static CompactDictionary<string, int> boneNameDic { get; set; }
protected static int rightWeaponBoneIndex { get; set; }
protected static int leftWeaponBoneIndex { get; set; }
protected static int leftForeArmBoneIndex { get; set; }
protected static int HipsBoneIndex { get; set; }
protected static int HeadBoneIndex { get; set; }

/// <summary>
/// Maps each bone name under the base's bone tree to its position in the GetComponentsInChildren
/// array, then caches the five attachment indices by exact name.
/// </summary>
protected static void SetupBoneCache(Transform[] baseGOBones){
	boneNameDic = new CompactDictionary<string, int>();
	for (int i = 0; i < baseGOBones.Length; i++) {
		boneNameDic.Add(baseGOBones[i].name, i);
	}

	rightWeaponBoneIndex = boneNameDic["RightWeapon"];
	leftWeaponBoneIndex = boneNameDic["LeftWeapon"];
	leftForeArmBoneIndex = boneNameDic["LeftForeArm"];
	HipsBoneIndex = boneNameDic["Hips"];
	HeadBoneIndex = boneNameDic["Head"];
}

/// <summary>
/// parts_a to parts_e, and accessories whose names match matchiSkinPattern, are prefab assets whose
/// skinned meshes are read without instantiating them. Weapons and the other accessories are
/// instantiated as separate objects. Everything instantiated lives under the inactive workspace
/// until the base is unparented just before dest is called.
/// </summary>
public static System.Collections.IEnumerator AvatarMerge(System.Action<GameObject, AvatarDisplay> dest, AvatarDisplay ava,
		GameObject parts_a, GameObject parts_b, GameObject parts_c, GameObject parts_d,
		GameObject parts_e, GameObject parts_r,	GameObject parts_l, GameObject parts_ac1,
		GameObject parts_ac2, GameObject parts_ac3, GameObject parts_ac4, bool isHairWigDisp)

{
	GameObject	baseGO 		= null;
	List<GameObject> allGO 	= new List<GameObject>();
	GameObject	rightObj 	= null;
	GameObject	leftObj 	= null;
	GameObject	acc1Obj = null;
	GameObject	acc2Obj = null;
	GameObject	acc3Obj = null;
	GameObject	acc4Obj = null;

	Transform[] baseGOBones = null;

	{
		baseGO 		= InstantiateInWorkspace(basePrefab);
		// The yield returns between steps spread the work over several frames.
		yield return null;

		if (parts_a)	{allGO.Add(parts_a);}
		if (parts_b)	{allGO.Add(parts_b);}
		if (parts_c)	{allGO.Add(parts_c);}
		if (parts_d)	{allGO.Add(parts_d);}
		if (parts_e)	{allGO.Add(parts_e);}
		if (parts_r)	{rightObj = InstantiateInWorkspace(parts_r);}
		if (parts_l)	{leftObj = InstantiateInWorkspace(parts_l);}
		yield return null;

		if (parts_ac1)
		{
      // A name ending in "_skin", optionally followed by "_x" segments or "_low", such as
      // "acc_skin_low", is merged into the body mesh. Any other accessory is attached as its own
      // object.
      var isSkin = matchiSkinPattern.IsMatch(parts_ac1.name);
			if (isSkin)
			{
				// アクセ体（スキン）のハイドを回避
				allGO.Add(parts_ac1);
			}
			else
			{
				acc1Obj = InstantiateInWorkspace(parts_ac1);
			}
		}
		if (parts_ac2)
		{
      var isSkin = matchiSkinPattern.IsMatch(parts_ac2.name);
			if (isSkin)
			{
				// アクセ体（スキン）のハイドを回避
				allGO.Add(parts_ac2);
			}
			else
			{
				acc2Obj = InstantiateInWorkspace(parts_ac2);
			}
		}
		if (parts_ac3)
		{
      var isSkin = matchiSkinPattern.IsMatch(parts_ac3.name);
			if (isSkin)
			{
				// アクセ体（スキン）のハイドを回避
				allGO.Add(parts_ac3);
			}
			else
			{
				acc3Obj = InstantiateInWorkspace(parts_ac3);
			}
		}
		if (parts_ac4)
		{
      var isSkin = matchiSkinPattern.IsMatch(parts_ac4.name);
			if (isSkin)
			{
				// アクセ体（スキン）のハイドを回避
				allGO.Add(parts_ac4);
			}
			else
			{
				acc4Obj = InstantiateInWorkspace(parts_ac4);
			}
		}
		yield return null;

		var sourceSmr = new List<SkinnedMeshRenderer>();
		for (int i = 0; i < allGO.Count; i++)
		{
			GameObject Go = allGO[i];
			if (Go == null)
            {
				continue;
            }

			SkinnedMeshRenderer[] parts = Go.GetComponentsInChildren<SkinnedMeshRenderer>(true);

			for (int j = 0; j < parts.Length; j++)
			{
				SkinnedMeshRenderer smr = parts[j];
				if (smr.sharedMesh == null)
                {
					continue;
                }

				// 髪留めモデルで非表示を指定する
				var hairOff = !isHairWigDisp && smr.name == "hairdel";
				if (hairOff)
					continue;

				sourceSmr.Add(smr);
			}
		}

		var etcObjS = new GameObject[] { rightObj, leftObj, acc1Obj, acc2Obj, acc3Obj, acc4Obj };
		// With nothing to merge, the separately instantiated parts are destroyed and the bare base
		// is returned.
		if (sourceSmr.Count == 0)
		{
			foreach (var etcObj in etcObjS)
			{
				if (etcObj) { GameObject.Destroy(etcObj); }
			}
			baseGO.transform.parent = null;
			dest(baseGO, ava);
			yield break;
		}

		baseGOBones = baseGO.transform.Find(m_boneTreeName).GetComponentsInChildren<Transform>(true);

		if (boneNameDic == null) {
			SetupBoneCache(baseGOBones);
			yield return null;
		}

		List<CombineInstance> combineInstances = new List<CombineInstance>(sourceSmr.Count);
		List<Material> materials = new List<Material>(sourceSmr.Count);
		List<Transform> combinedBones = new List<Transform>();

		for (int i = 0; i < sourceSmr.Count; i++)
		{
			SkinnedMeshRenderer smr = sourceSmr[i];

			int numBone = smr.sharedMesh.bindposes.Length;
			// Each submesh becomes its own CombineInstance, and the renderer's bone list is
			// appended once per instance, so combinedBones stays in step with the per-instance
			// bindposes that CombineMeshes concatenates.
			for (int s = 0; s < smr.sharedMesh.subMeshCount; s++)
			{
				for (int b = 0; b < numBone; ++b) {
					var boneIndex = 0;

					var boneName = b < smr.bones.Length ? smr.bones[b].name : "DummyBoneName";
					// If TryGetValue fails, boneIndex is left at 0, so bones missing from the
					// base, and the "DummyBoneName" used for extra bindposes, bind to the first
					// bone of the base tree.
					boneNameDic.TryGetValue(boneName, out boneIndex);

					combinedBones.Add(baseGOBones[boneIndex]);
				}

				CombineInstance ci = new CombineInstance();
				ci.mesh = smr.sharedMesh;
				ci.subMeshIndex = s;
				combineInstances.Add(ci);
			}
		}

		yield return null;

		Color32 white = new Color32(255,255,255,255);
		for (int i = 0; i < combineInstances.Count; i++)
		{
			Mesh mesh = combineInstances[i].mesh;
			// Meshes without vertex colours are given all-white colours, so the combined mesh has
			// a colour for every vertex. This writes to the source shared mesh.
			if (mesh.colors32.Length == 0)
			{
				Color32[] dummy = new Color32[mesh.vertexCount];
				for (int j = 0; j < dummy.Length; j++){dummy[j] = white;}
				mesh.colors32 = dummy;
			}
		}

		SkinnedMeshRenderer mergeTarget = baseGO.GetComponentInChildren<SkinnedMeshRenderer>(true);
		mergeTarget.sharedMesh = new Mesh();
		yield return null;
		// mergeSubMeshes is false, so each instance stays a separate submesh in the order given,
		// matching the materials built below. useMatrices is false, so the instance transforms are
		// ignored.
		mergeTarget.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		yield return null;

		Mesh mergedMesh = mergeTarget.sharedMesh;

		Color32[] colors = mergedMesh.colors32;
		Color32 body_color = ava.body_color;
		Color32 hair_color = ava.hair_color;

		for (int j = 0; j < colors.Length; j++)
		{
			// Colour channels are promoted to int, so the differences can go negative. Example:
			// (200,30,20) gives 200-20-30 = 150, which is at least 128, so the vertex takes
			// body_color. (20,30,200) gives hair_color. Any other colour becomes white.
			if (colors[j].r - colors[j].b - colors[j].g >= 128){colors[j] = body_color;}		// Rチャンネル単独発光
			else if (colors[j].b - colors[j].r - colors[j].g >= 128){colors[j] = hair_color;}	// Bチャンネル単独発光
			else {colors[j] = white;}															// それ以外
		}

		mergedMesh.colors32 = colors;
		yield return null;

		for (int i = 0; i < sourceSmr.Count; i++)
		{
			SkinnedMeshRenderer smr = sourceSmr[i];
			for (int j = 0; j < smr.sharedMesh.subMeshCount; j++)
			{
				// One material per submesh, in the same order as the combine instances, so each
				// material lines up with its merged submesh.
				materials.Add(AvatarUtil.CreateNewMaterial(smr.sharedMaterials[j], ava.isPrevModel));
			}
		}
		yield return null;

		mergeTarget.materials = materials.ToArray();
		mergeTarget.bones = combinedBones.ToArray();
		mergeTarget.gameObject.layer = AvabelLayerMask.inst.RECEIVE_LIGHT;
		mergeTarget.useLightProbes = true;

		foreach (var etcObj in etcObjS)
		{
			AvatarUtil.SetAcceEffectToBone(baseGOBones, boneNameDic, etcObj, m_effectBaseObjectName);
		}
		for (int i = 0; i < allGO.Count; i++)
		{
			AvatarUtil.SetModelEffectToBone(baseGOBones, boneNameDic, allGO[i], m_effectBaseObjectName);
			// Clears the list entries once the prefab's effects have been attached to bones.
			allGO[i] = null;
		}
		yield return null;

		AvatarUtil.SetWeapon(baseGOBones, rightObj, rightWeaponBoneIndex, false);
		AvatarUtil.SetLeftWeapon(baseGOBones, leftObj, leftWeaponBoneIndex, leftForeArmBoneIndex, ava.leftweapon_id_org);

		yield return null;

		// Accessories A and C attach by the hips index, and B and D by the head index. A null
		// accessory object is passed through when it was merged or not loaded.
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc1Obj, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc2Obj, HeadBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc3Obj, HipsBoneIndex);
		AvatarUtil.SetAcce(baseGOBones, boneNameDic, acc4Obj, HeadBoneIndex);

		yield return null;

		if (ava.isPrevModel)
		{
			AvatarUtil.SetPreviewShader(etcObjS);
		}
		else
		{
			AvatarUtil.SetNewShader(etcObjS);
		}

		yield return null;


		baseGO.transform.parent = null;
		dest(baseGO, ava);
	}
}

/// <summary>
/// Created on first use of the class. The static constructor starts its shader load but does not
/// wait for it.
/// </summary>
static AvabelShaders m_shaders 		= new AvabelShaders();
public static AvabelShaders shaders { get {return m_shaders;} }

readonly static string m_effectBaseObjectName = "efc";
readonly static string m_boneTreeName = "Hips";
readonly static string m_baseGOTemplate 	= "avatar/base/cm_0001_base";

static int m_countGenerated = 0;

public const int EmptyAvatarSexNo 			= -1;

readonly static string lodPath 				= "avatar/lod/lod1";
readonly static string maleTempAvatarPath 	= "avatar/m/m_cm_0006/m_m1_0006_ctb";
readonly static string femaleTempAvatarPath	= "avatar/f/f_cm_0006/f_m1_0006_ctb";

static GameObject m_workingSpace;
/// <summary>
/// Created on first use, inactive and kept across scene loads, so instances parented here stay
/// hidden until they are moved out.
/// </summary>
protected static GameObject workingSpace {
	get {
		if (m_workingSpace == null) {
			m_workingSpace = new GameObject("AvatarMergeWorkspace");
			GameObject.DontDestroyOnLoad(m_workingSpace);
			m_workingSpace.SetActive(false);
		}
		return m_workingSpace;
	}
}

protected static GameObject InstantiateInWorkspace(GameObject prefab) {
	var instance = GameObject.Instantiate(prefab) as GameObject;
	// worldPositionStays is false, so the instance keeps its prefab-local transform relative to
	// the workspace.
	instance.transform.SetParent(workingSpace.transform, false);
	return instance;
}

/// <summary>
/// Runs before the first use of the class: it starts the shader load coroutine and loads the base
/// prefab from Resources.
/// </summary>
static avatargen() {
	CommonUtilBase.StartCoroutine(shaders.LoadShader());

	basePrefab = Resources.Load<GameObject>(m_baseGOTemplate);
}

static GameObject maleTempAvatarMaster {
	get;
	set;
}
static GameObject femaleTempAvatarMaster {
	get;
	set;
}
static GameObject basePrefab {
	get;
	set;
}

    private static readonly Regex matchiSkinPattern = new Regex(@".*_skin(_.)*(_low)*$");
}
