/*
 * Builds avatar models for field player controllers and attaches them. It also places weapons,
 * accessories and effects onto bones and swaps material shaders. The SetAvatarTask overloads start
 * from equipment and inventory packets, PlayerInfo or an AvatarDisplay, and all end in one
 * coroutine. That coroutine picks a load priority, generates a model or takes a temporary one,
 * writes weapon categories onto the player and calls SetAvatar. The fixed and monster variants
 * first keep a copy of the own player's display; the monster variant then loads a mob prefab
 * directly. The SetVariousTask chain turns part IDs and colors into a job's base avatar and, for
 * the own player, assigns skills.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class AvatarUtil : AvatarUtilBase
{
	public AvatarUtil(){}

	/// <summary>
	/// When a weapon is mirrored, RotateChildEffectObject turns direct children with these names
	/// 180 degrees. The plain and _Z names turn about local forward, and the _Y name turns about
	/// local up.
	/// </summary>
	private const string rotateEffectName = "efc_180";
	private const string rotateEffectName_Y = "efc_180_y";
	private const string rotateEffectName_Z = "efc_180_z";

	/// <summary>
	/// Unity gives this suffix to per-renderer material instances. DestroyInstancedMaterials uses
	/// it to pick out those copies and leave shared material assets alone.
	/// </summary>
	private readonly static string instanceMatFooter = " (Instance)";

	/// <summary>
	/// グローバルセーブデータからアバターをセットする
	/// </summary>
	/// <param name="targetPlayer"></param>
	/// <returns></returns>
	public static IEnumerator SetAvatarTask( FieldPlayerController targetPlayer, EquipListResponsePacket eqInfo, InventoryListResponsePacket.Bag[] Bag){
		// For head, tops, bottoms and both weapons, a nonzero avatar slot is shown; otherwise the
		// equipped item is. The slot pairs are avatarItemList 3/4/2/0/1 with inEquipItemList
		// 0/1/2/3/4. Both lists hold unique IDs that GetItemNo turns into item numbers.
		long tempId = 0;
		int tempNo = 0;
		tempId = 0;
		if( eqInfo.avatarItemList[3] != 0 ){
			tempId = eqInfo.avatarItemList[3];
		}else{
			tempId = eqInfo.inEquipItemList[0];
		}
		// The truly equipped right weapon is resolved apart from the shown one. It later decides
		// weapon category and dual type, while WeaponR only picks the model.
		int EquipWeaponRightId = GetItemNo(eqInfo.inEquipItemList[0],Bag);
		tempNo = GetItemNo( tempId , Bag );
		int WeaponR = tempNo;
		int EquipWeaponLeftId = 0;
		tempId = 0;
		if( eqInfo.avatarItemList[4] != 0 ){
			tempId = eqInfo.avatarItemList[4];
		}else{
			tempId = eqInfo.inEquipItemList[1];
		}
		// As on the right, the equipped left item drives the left weapon type, and WeaponL only
		// picks the shown model.
		EquipWeaponLeftId =  GetItemNo(eqInfo.inEquipItemList[1],Bag);
		tempNo = GetItemNo( tempId , Bag );
		int WeaponL = tempNo;
		int head = 0;
		tempId = 0;
		if( eqInfo.avatarItemList[2] != 0 ){
			tempId = eqInfo.avatarItemList[2];
		}else{
			tempId = eqInfo.inEquipItemList[2];
		}
		tempNo = GetItemNo( tempId , Bag );
		head = tempNo;
		int tops = 0;
		tempId = 0;
		if( eqInfo.avatarItemList[0] != 0 ){
			tempId = eqInfo.avatarItemList[0];
		}else{
			tempId = eqInfo.inEquipItemList[3];
		}
		tempNo = GetItemNo( tempId , Bag );
		tops = tempNo;
		int bottoms = 0;
		tempId = 0;
		if( eqInfo.avatarItemList[1] != 0 ){
			tempId = eqInfo.avatarItemList[1];
		}else{
			tempId = eqInfo.inEquipItemList[4];
		}
		tempNo = GetItemNo( tempId , Bag );
		bottoms = tempNo;
		// Accessories have no equipment fallback, so an empty avatar slot stays 0.
		int acce1 = 0;
		if( eqInfo.avatarItemList[5] != 0 ){
			acce1 = GetItemNo(eqInfo.avatarItemList[5],Bag);
		}
		int acce2 = 0;
		if( eqInfo.avatarItemList[6] != 0 ){
			acce2 = GetItemNo(eqInfo.avatarItemList[6],Bag);
		}
		int acce3 = 0;
		if( eqInfo.avatarItemList[7] != 0 ){
			acce3 = GetItemNo(eqInfo.avatarItemList[7],Bag);
		}
		int acce4 = 0;
		if( eqInfo.avatarItemList[8] != 0 ){
			acce4 = GetItemNo(eqInfo.avatarItemList[8],Bag);
		}
		// This method contains no yield, so it is not an iterator. All the lookups above run at
		// call time, and the caller receives the enumerator from the next overload.
		return SetAvatarTask ( targetPlayer, head, tops, bottoms, WeaponR,WeaponL,
		                      acce1, acce2, acce3, acce4, EquipWeaponRightId,EquipWeaponLeftId,targetPlayer.UsingGraphicsQuality );
	}

	/// <summary>
	/// インベントリからアイテムUIDに対応するアイテム番号を取得する
	/// </summary>
	/// <param name="itemUID"></param>
	/// <param name="bag"></param>
	/// <returns></returns>
	private static int GetItemNo( long itemUID , InventoryListResponsePacket.Bag[] bag ){
		// 0 means an empty slot and returns at once. The bag is scanned linearly and the first
		// matching unique number wins. An ID missing from the bag also gives 0, so callers cannot
		// tell it from an empty slot.
		if( itemUID == 0 ){
			return 0;
		}
		foreach( InventoryListResponsePacket.Bag OneInven in bag ){
			if( OneInven.itemUniqueNo == itemUID ){
				return OneInven.itemNo;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// フィールド表示用アバターをセットする（IDでバラで指定）
	/// </summary>
	/// <param name="targetPlayer"></param>
	/// <returns></returns>
	public static IEnumerator SetAvatarTask( FieldPlayerController targetPlayer,
	                                        int equipHead, int equipTops, int equipBottoms, int equipWeaponR, int equipWeaponL,
	                                        int equipAcce1, int equipAcce2, int equipAcce3, int equipAcce4, int equipRightId, int equipLeftId,
	                                        GraphicsQualityType gQuality, bool isPrevModel = false ){

		// The player's own AvatarDisplay is changed in place rather than copied, so these item
		// numbers stay on the player.
		AvatarDisplay tempAvatar = targetPlayer.GetAvatar;
		// アバターのデータにアイテム情報を入れ込む
		tempAvatar.SetEquipItemIds( 
		                           equipHead, equipTops, equipBottoms, equipWeaponR, equipWeaponL, 
		                           equipAcce1, equipAcce2, equipAcce3, equipAcce4 );

		tempAvatar.isPrevModel = isPrevModel;

		if (targetPlayer != null) {
			// The left weapon type comes from the equipped left item ID, while the model comes
			// from the shown item.
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory( equipLeftId );
		}

		return SetAvatarTask ( targetPlayer, tempAvatar, ItemUtil.GetWeaponCategory( equipRightId ), ItemUtil.GetDualType( equipRightId,equipLeftId ), gQuality);

	}
	
	/// <summary>
	/// フィールド表示用アバターをセットする（パブリックプレイヤー用）
	/// </summary>
	/// <param name="targetPlayer"></param>
	/// <returns></returns>
	public static IEnumerator SetAvatarTask( FieldPlayerController targetPlayer, PlayerInfo info, GraphicsQualityType gQuality ){

		// A nonzero avatar left weapon number wins for the left weapon type. The right category
		// and dual type still use EquipWeapon1 and EquipWeapon2.
		int leftWep = (info.avatarLeftweapon_no != 0) ? info.avatarLeftweapon_no : info.EquipWeapon2;
		if (targetPlayer != null) {
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory( leftWep );
		}

		AvatarDisplay avaDisp = new AvatarDisplay( info );
		return SetAvatarTask ( targetPlayer, avaDisp, ItemUtil.GetWeaponCategory( info.EquipWeapon1 ), ItemUtil.GetDualType( info.EquipWeapon1,info.EquipWeapon2 ), gQuality );
		
	}

	/// <summary>
	/// Category and dual type come from the display's own weapon IDs, so the shown weapons decide
	/// both the model and the categories.
	/// </summary>
	public static IEnumerator SetAvatarTask(FieldPlayerController targetPlayer, AvatarDisplay avaDisp, GraphicsQualityType gQuality){
		if (targetPlayer != null) {
			targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory( avaDisp.leftweapon_id_org );
		}
		return SetAvatarTask (targetPlayer, avaDisp, ItemUtil.GetWeaponCategory( avaDisp.rightweapon_id_org ), ItemUtil.GetDualType( avaDisp.rightweapon_id_org,avaDisp.leftweapon_id_org ), gQuality);
	}

	public static IEnumerator SetAvatarTask(
		FieldPlayerController targetPlayer, AvatarDisplay ava, byte equip_weapon_category, byte dual_weapon_type, GraphicsQualityType gQuality)
	{
		GameObject avatar = null;
		// Event staff load at NORMAL priority even as other players (isOPC), and they skip the
		// placeholder used for Disable quality.
		bool isEventStaff = targetPlayer.EventstaffType != 0;
		AssetBundleManager.LOAD_PRIORITY loadPriorityType = targetPlayer.isOPC && !isEventStaff ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL;
		// Disable quality loads no assets and uses a temporary model chosen by sex. The sex is -1
		// when ava is null.
		if (gQuality == GraphicsQualityType.Disable && !isEventStaff)
		{
			//低表示OFFはランダムな一時モデル
			int sex = ava != null ? ava.sex_no : -1;
			avatar = avatargen.GetTempAvatarModel(sex);
		} else {
            // The callback stores the generated model; it may stay null, which is handled further
            // down.
            yield return avatargen.AvatarGenerateStart(
				(model, display) => {
					avatar = model;
				},
				ava,
				targetPlayer.gameObject,
				gQuality == GraphicsQualityType.LOW, // 低表示かどうか
				loadPriorityType
			);
		}

		// This check comes after the wait because the player may be destroyed or deactivated while
		// assets load. Meshes and instanced materials are unloaded only for qualities other than
		// LOW and Disable; for those two the model is simply destroyed.
		if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy) {
			//ここに来たらターゲットプレイヤーがシーンチェンジなどによって破棄された
			//生成したアバターを破棄して処理を終了する
			if( gQuality != GraphicsQualityType.LOW &&
			    gQuality != GraphicsQualityType.Disable ){
				UnloadAvatar(avatar);
			}
			GameObject.Destroy( avatar );
			yield break;
		}
        // When generation produced nothing, the temporary model takes its place, so SetAvatar
        // below always receives a model.
        if ( !avatar )
		{
			int sex = ava != null ? ava.sex_no : -1;
			avatar = avatargen.GetTempAvatarModel(sex);
		}

		targetPlayer.equip_weapon_category = equip_weapon_category;
		// 255 acts as a marker. Other players get their dual and left types recomputed from the
		// display's weapon IDs, while the own player keeps the values already on the controller.
		if(dual_weapon_type == 255 ){
			if( !targetPlayer.isOwnPC ){
				targetPlayer.dual_weapon_type = ItemUtil.GetDualType( ava.rightweapon_id_org,ava.leftweapon_id_org );
				targetPlayer.left_weapon_type = ItemUtil.GetLeftWeaponCategory( ava.leftweapon_id_org );
			}
		}else{
			targetPlayer.dual_weapon_type = dual_weapon_type;
		}
		// These three always follow the displayed weapons, whatever categories were passed in.
		targetPlayer.rightAvatarWeaponType = ItemUtil.GetWeaponCategory( ava.rightweapon_id_org );
		targetPlayer.leftAvatarWeaponType = ItemUtil.GetLeftWeaponCategory( ava.leftweapon_id_org );
		targetPlayer.dualAvatarWeaponType = ItemUtil.GetDualType( ava.rightweapon_id_org, ava.leftweapon_id_org );

		// Default skills read the categories set just above, so this call must come after them;
		// only the own player is cast to PlayerController.
		if(targetPlayer.isOwnPC){
			((PlayerController)targetPlayer).SetDefaultSkill(equip_weapon_category,targetPlayer.dual_weapon_type,targetPlayer.left_weapon_type);
		}

		// SetAvatar is called before the type is set to None. The fixed and monster tasks set
		// their own type after this returns.
		targetPlayer.SetAvatar( avatar, ava ,gQuality);
		targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.None;
	}

    /// <summary>
    /// 固定アバターをセットする
    /// </summary>
    /// <param name="element"></param>
    /// <param name="targetPlayer"></param>
    /// <returns></returns>
    public static IEnumerator SetFixedAvatarTask(AvatarsElement element, FieldPlayerController targetPlayer){
		// The own player's current display is cloned into tempAvatarDisplay before it is replaced,
		// so later changes to the live display do not reach the copy.
		if( targetPlayer.isOwnPC ){
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}
		// The element's display is cloned so the player receives its own copy rather than the
		// element's instance.
		yield return SetAvatarTask( targetPlayer , (AvatarDisplay)element.avatarDisplay.Clone(),targetPlayer.UsingGraphicsQuality );

		// Unity's bool check covers a player destroyed during the wait. The inner task has already
		// set None, and this line overrides it with Player.
		if(targetPlayer) targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Player;
	}
	
	/// <summary>
	/// モンスターアバターをセットする
	/// </summary>
	/// <param name="targetPlayer"></param>
	/// <param name="monsterElement"></param>
	/// <returns></returns>
	public static IEnumerator SetMonsterAvatarTask( 
	                                               FieldPlayerController targetPlayer,
	                                               Monster monsterElement )
	{
		if( targetPlayer.isOwnPC ){
			((PlayerController)targetPlayer).tempAvatarDisplay = (AvatarDisplay)targetPlayer.GetAvatar.Clone();
		}

		GameObject avatar = null;
		bool isEventStaff = targetPlayer.EventstaffType != 0;
		AssetBundleManager.LOAD_PRIORITY loadPriorityType = targetPlayer.isOPC && !isEventStaff ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL;
        
		// Any quality other than HIGH, Disable included, loads the low variant of the mob.
		bool isLow = targetPlayer.UsingGraphicsQuality != GraphicsQualityType.HIGH;

		GameObject prefab = null;
		// The path is RESOURCE_PATH_MOB, the mesh name, RESOURCE_PATH_SLASH and the mesh name
		// again. The low suffix is appended only when isLow is set.
		string mobResPath = GameConstants.RESOURCE_PATH_MOB + monsterElement.msh_name 
			+ GameConstants.RESOURCE_PATH_SLASH + monsterElement.msh_name 
			+ ( isLow ? SceneManager.inst.LowSuffix_Mob : string.Empty );
		string err = null;
		// If no prefab arrives, the task ends with the previous avatar and fixedAvatarType left as
		// they were.
		yield return AssetBundleManager.LoadResourceStart((error, asset) => { err = error; prefab = (GameObject)asset; }, 
			mobResPath, AssetBundleManager.UnloadTiming.SceneLoad, loadPriorityType);
		if (!prefab)
        {
            yield break;
        }

		avatar = (GameObject)GameObject.Instantiate(prefab);
        // Same teardown check as in SetAvatarTask, but here the mob instance is only destroyed and
        // UnloadAvatar is not called.
        if (targetPlayer == null || !targetPlayer.gameObject.activeInHierarchy) {
			// ここに来たらターゲットプレイヤーがシーンチェンジなどによって破棄された
			GameObject.Destroy( avatar );
			yield break;
		}

		// When instantiation yields nothing, the player is removed from OPCManager instead of
		// being given a model.
		if ( !avatar )
		{
			//Instantiateに失敗したときはOPCを削除
			OPCManager.inst.Remove(targetPlayer); 
            yield break;
        }

		// 装備できる位置
		targetPlayer.equip_weapon_category = 1;
		targetPlayer.dual_weapon_type = 0;
		targetPlayer.SetAvatar( avatar, null);
        targetPlayer.fixedAvatarType = FieldPlayerController.FixedAvatarType.Monster;
	}

	/// <summary>
	/// Every renderer is visited, inactive ones included. A skinned renderer's sharedMesh is
	/// destroyed outright with asset destruction allowed, so this may only be given models whose
	/// meshes were made for them.
	/// </summary>
	public static void UnloadAvatar(GameObject target)
	{
		// 個別に生成したアバターは明示的に破棄しないといけないので
		if(!target) return;
		
		Renderer[] matPrePros = target.GetComponentsInChildren<Renderer>(true);
		for ( int i = 0; i <matPrePros.Length;i++ )
		{
			Renderer render = matPrePros[i];

            SkinnedMeshRenderer skin = render as SkinnedMeshRenderer;
			if( skin ){
				DestroyAsset( skin.sharedMesh );
				skin.sharedMesh = null;
			}

			DestroyInstancedMaterials( render );

		}
	}
	
	public static void DestroyInstancedMaterials( Renderer render ){
		// Only materials whose name ends with instanceMatFooter are destroyed. Their texture and
		// shader are detached first.
		Material[] mats = render.sharedMaterials;
		if(mats != null)
		{
			for(int j=0; j < mats.Length; j++)
			{
				Material mat = mats[j];
				//Initrend で複製されたマテリアルを目印で見つけて削除
				if( !mat || !mat.name.EndsWith(instanceMatFooter) ) continue;
				
				mat.mainTexture = null;
				mat.shader = null;
				DestroyAsset( mat );
				
				mats[ j ] = null;
			}
		}
	}
	
	/// <summary>
	/// Passing true lets DestroyImmediate destroy assets as well as scene objects. The destruction
	/// happens at once rather than at the end of the frame.
	/// </summary>
	private static void DestroyAsset( UnityEngine.Object asset ){
		UnityEngine.Object.DestroyImmediate( asset , true );
	}

	/// <summary>
	/// 変化プレビュー用のデフォルトアバターをセットする
	/// </summary>
	/// <param name="targetPlayer"></param>
	/// <returns></returns>
	public static IEnumerator SetVariousTask( FieldPlayerController targetPlayer, 
	                                         int jobNo, int sexNo ){

		// A preview uses the sex's default face and hair, with skin and hair color ID 0.
		int face_id = GetDefaultFaceId(sexNo);
		int hair_id = GetDefaultHairId (sexNo);
		int bodyColor_id = 0;
		int hairColor_id = 0;

		return SetVariousTask (targetPlayer, jobNo, sexNo, face_id, hair_id, bodyColor_id, hairColor_id);
	}

	private static IEnumerator SetVariousTask (FieldPlayerController targetPlayer, 
	                                         int jobNo, int sexNo, 
	                                         int face_id, int hair_id,
	                                         int bodyColor_id, int hairColor_id) {
		GlobalResources g_res = GlobalResources.GLOBAL_RESOURCES;

		// Each lookup falls back to the first list entry when the ID is absent. For example, an
		// unknown face_id makes FindIndex return -1, so index 0 is used. Each list must therefore
		// hold at least one entry.
		int faceIdx = g_res.charaFaceTypeList.FindIndex((CharactorPartsInfo part)=>{return part.id == face_id;});
		string face_resName = AvatarDisplay.PartIdToName((g_res.charaFaceTypeList[faceIdx >= 0 ? faceIdx : 0]).resourceId);

		int hairIdx = g_res.charaHairTypeList.FindIndex((CharactorPartsInfo part)=>{return part.id == hair_id;});
		string hair_resName = AvatarDisplay.PartIdToName((g_res.charaHairTypeList[hairIdx >= 0 ? hairIdx : 0]).resourceId);

		int bodyIdx = g_res.charaSkinColorList.FindIndex((CharactorColorInfo colorInfo)=>{return colorInfo.id == bodyColor_id;});
		Color body_color = (g_res.charaSkinColorList[bodyIdx >= 0 ? bodyIdx : 0]).color;

		int hairColorIdx = g_res.charaHairColorList.FindIndex((CharactorColorInfo colorInfo)=>{return colorInfo.id == hairColor_id;});
		Color hair_color = (g_res.charaHairColorList[hairColorIdx >= 0 ? hairColorIdx : 0]).color;

		// Resource IDs become names here, and the next overload turns them back into part IDs with
		// PartIdFromName.
		return SetVariousTask (targetPlayer, jobNo, sexNo, face_resName, hair_resName, body_color, hair_color);
	}

	private static IEnumerator SetVariousTask( FieldPlayerController targetPlayer, 
	                                         int jobNo, int sexNo, 
	                                         string face_id, string hair_id,
	                                         Color bodyColor, Color hairColor ){
		GlobalResources g_res = GlobalResources.GLOBAL_RESOURCES;

		JobElement element = g_res.jobData.FindByJobID( jobNo );
		// Sex 0 picks the male base and any other value picks the female base. The base is cloned
		// below so the job data is never changed.
		AvatarDisplay baseDisp = (sexNo == 0 ? element.basicAvatarDisplayMan : element.basicAvatarDisplayWoman );
		// パーツのIDの設定
		AvatarDisplay tempAva = (AvatarDisplay)baseDisp.Clone();
		tempAva.face_id = AvatarDisplay.PartIdFromName(face_id);
		tempAva.hair_id = AvatarDisplay.PartIdFromName(hair_id);
		tempAva.body_color = bodyColor;
		tempAva.hair_color = hairColor;

		// 装備するスキルを追加
		SkillTreeNodeList skillTreeData = g_res.skillTreeNodeList;
		// Gathers the skill item number of every skill tree node whose jobNo matches, in list
		// order.
		var q = from item in skillTreeData where item.jobNo == jobNo select item.skillItem.skill_item_no;
		int[] skillNos = q.ToArray<int>();

		return SetVariousTask( targetPlayer, element.defAttackSkillNo,skillNos, element.weaponCategory , tempAva );

	}

	private static IEnumerator SetVariousTask( FieldPlayerController targetPlayer, 
	                                         int defAttackSkillNo, 
	                                         int[] skillButtonNums, 
	                                         byte equip_weapon_category, 
	                                         AvatarDisplay ava ){
		
		GameObject avatar = null;
		// Unlike SetAvatarTask, there is no event staff exception and the model is always
		// generated at full quality, since the low flag is false.
		AssetBundleManager.LOAD_PRIORITY loadPriorityType = targetPlayer.isOPC ? AssetBundleManager.LOAD_PRIORITY.LOW : AssetBundleManager.LOAD_PRIORITY.NORMAL;

		yield return avatargen.AvatarGenerateStart(
			(model, display) => {avatar = model;},
			ava, targetPlayer.gameObject, false, loadPriorityType);

		targetPlayer.equip_weapon_category = equip_weapon_category;
		targetPlayer.SetAvatar( avatar, ava );

		// Only the own player gets the job's default attack and skill buttons.
		if(targetPlayer.isOwnPC){
			((PlayerController)targetPlayer).SetSkillItem(defAttackSkillNo, skillButtonNums);
		}

	}

	/// <summary>
	/// 武器をボーンに設置する
	/// </summary>
	public static void SetWeapon( Transform[] all_bones, GameObject weaponObj, int parentBoneIdx, bool isReversal = false) {
		// A null weapon is ignored. Otherwise the weapon is parented to the bone and its local
		// position and rotation are reset.
		if (weaponObj == null) {
			return;
		}

		Transform tr = weaponObj.transform;
		tr.parent = all_bones[parentBoneIdx];
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;

		if (isReversal) {
			// SetLeftWeapon always passes true, so left-hand weapons are mirrored along local X
			// and their named effects are turned.
			tr.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
			RotateChildEffectObject (weaponObj);
		} else {
			tr.localScale = Vector3.one;
		}

		ZeroScaleAction zeroAct = weaponObj.AddComponent<ZeroScaleAction>();
		for( int i = 0;i<tr.childCount;i++ ){
			Transform effectObj = tr.GetChild(i);
			// Only direct children named "efc" or starting with "efc_" are handed to
			// ZeroScaleAction; deeper objects are not examined.
			if(effectObj && ( effectObj.name.StartsWith("efc_") || effectObj.name=="efc" ) ){
				zeroAct.AddTargetObject( effectObj.gameObject );
			}
		}

	}

	/// <summary>
	/// 左手武器をボーンに設置する
	/// 盾と武器とで左手に持つボーンが変わるので
	/// leftWepNo で武器の種類を指定
	/// </summary>
	public static void SetLeftWeapon (Transform[] all_bones, GameObject weaponObj, int weaponBoneIdx, int shieldBoneIdx, int leftWepNo) {
		if (weaponObj == null) {
			return;
		}

		int boneIdx = weaponBoneIdx;

		// Shields go to shieldBoneIdx. Any other item, or a leftWepNo that itemData does not find,
		// stays on weaponBoneIdx.
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find (leftWepNo);
		if (element != null && element.itemsubKind == (byte)ItemElementBase.ITEM_SUB_KIND.ITEM_SUB_KIND_SHIELD) {
			boneIdx = shieldBoneIdx;
		}

		SetWeapon (all_bones, weaponObj, boneIdx, true);
	}

	private static void RotateChildEffectObject (GameObject obj) {
		for (int i = 0; i < obj.transform.childCount; i++) {
			Transform child = obj.transform.GetChild (i);
			// Only direct children are checked, and each one is rotated at most once.
			if (child.name == rotateEffectName || child.name == rotateEffectName_Z) {
				child.transform.Rotate (Vector3.forward, 180.0f);
			} else if (child.name == rotateEffectName_Y) {
				child.transform.Rotate (Vector3.up, 180.0f);
			}
		}
	}

	/// <summary>
	/// アクセをボーンに設置する
	/// </summary>
	public static void SetAcce( Transform[] all_bones, CompactDictionary<string, int> boneNameDic, GameObject acceObj, int defaultBoneIdx ) {

		if (acceObj == null) {
			return;
		}

		Transform tr = acceObj.transform;

		// 子プレハブの名前からボーンをさがすがヒットしなかったら頭につける
		bool hit = false;
		int idx = 0;
		if (tr.childCount != 0) {
			for (int i = 0; i < tr.childCount; i++) {
				Transform t = tr.GetChild (i);
				if (boneNameDic.TryGetValue (t.name, out idx)) {
					hit = true;
					break;
				}
			}
		}

		if (!hit) {
			idx = defaultBoneIdx;
		}

		// Unlike SetWeapon, the accessory's local scale is left as it was.
		tr.parent = all_bones[ idx ];
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
	}

	public static void SetModelEffectToBone( Transform[] all_bones, CompactDictionary<string,int> allBonesIndexDic,GameObject partsObject,string effectBaseObjectName ) {
		if(partsObject == null) {
			return;
		}

		// The effect template is copied so the part keeps its own. The copy's contents are moved
		// onto bones, then the emptied copy is destroyed.
		Transform etrans = partsObject.transform.Find(effectBaseObjectName);
		if(etrans == null) {
			return;
		}

		GameObject copyEffectObj = (GameObject)GameObject.Instantiate(etrans.gameObject);

		SetEffectToBone(all_bones, allBonesIndexDic, copyEffectObj);

		GameObject.Destroy(copyEffectObj);

	}

	/// <summary>
	/// Unlike SetModelEffectToBone, this moves the part's own effect children, so a second call
	/// finds them already gone.
	/// </summary>
	public static void SetAcceEffectToBone(Transform[] all_bones, CompactDictionary<string,int> allBonesIndexDic,GameObject partsObject,string effectBaseObjectName) {
		if(partsObject == null) {
			return;
		}

		Transform etrans = partsObject.transform.Find(effectBaseObjectName);
		if(etrans == null) {
			return;
		}

		SetEffectToBone(all_bones, allBonesIndexDic, etrans.gameObject);
	}

	/// <summary>
	/// ボーンにエフェクトを設置する ボーン名のオブジェクトのしたにエフェクトを入れ込む　こちらを変化させる
	/// </summary>
	protected static void SetEffectToBone(Transform[] all_bones, CompactDictionary<string,int> allBonesIndexDic, GameObject effectObj) {
			Transform parent = effectObj.transform; 

			// Each child named like a bone has all its children moved onto that bone, with
			// worldPositionStays false so local offsets are kept. GetChild(0) is taken repeatedly
			// because each reparent shrinks the child list. Children with no matching bone are
			// left in place.
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild (i);
				//_B などのボーン名と同じ名前のオブジェクトを探してそこに入れ込む
				int boneIndex = 0;
				if (allBonesIndexDic.TryGetValue (child.name, out boneIndex)) {


					Transform boneTr = all_bones [boneIndex];

					while (child.childCount > 0) {
						Transform subChild = child.GetChild (0);
						subChild.SetParent(boneTr, false);
					}

				} else {
					// ボーンがみつからなかった場合は何もしない
				}
			}
	}

	/// <summary>
	/// ソースマテリアルからマテリアル作成
	/// </summary>
	public static Material CreateNewMaterial(Material sourceMat, bool isPreview) {
		// Copies the source material's properties, then swaps in the shader registered under the
		// source shader's name, from the preview or the normal dictionary.
		Material mat = new Material(sourceMat);

		if (!isPreview) {
			mat.shader = avatargen.shaders.GetShaderFromDic(sourceMat.shader.name);
		} else {
			mat.shader = avatargen.shaders.GetPreviewShaderFromDic(sourceMat.shader.name);
		}
		return mat;
	}

	public static void SetNewShader( GameObject[] objects ){
		for (int i = 0; i < objects.Length; i++) {
			GameObject parent = objects [i];
			if (parent == null) {
				continue;
			}
			// Only a MeshRenderer on the object itself is used; children are not searched. Reading
			// materials gives per-renderer instances, so shared assets stay unchanged.
			MeshRenderer meshRenderer = parent.GetComponent<MeshRenderer> ();
			if (meshRenderer == null) {
				continue;
			}

			Material[] mats = meshRenderer.materials;


			// シェーダーを置き換える
			foreach (Material mat in mats) {
				mat.shader = avatargen.shaders.GetShaderFromDic (mat.shader.name);
			}

		}
	}

	/// <summary>
	/// プレビュー用のシェーダーをセットする
	/// </summary>
	public static void SetPreviewShader( GameObject[] objects ){
		for (int i = 0; i < objects.Length; i++) {
			GameObject parent = objects [i];
			if (parent == null) {
				continue;
			}
			// When the object has no MeshRenderer of its own, every MeshRenderer below it is
			// converted instead.
			MeshRenderer meshRenderer = parent.GetComponent<MeshRenderer> ();
			if (meshRenderer == null) {
				var renderers = parent.GetComponentsInChildren<MeshRenderer> ();
				for (int j = 0; j < renderers.Length; j++) {
					var materials = renderers [j].materials;
					foreach (Material mat in materials) {
						mat.shader = avatargen.shaders.GetPreviewShaderFromDic (mat.shader.name);
					}
				}
			} else {
				var materials = meshRenderer.materials;
				foreach (Material mat in materials) {
					mat.shader = avatargen.shaders.GetPreviewShaderFromDic (mat.shader.name);
				}
			}
		}
	}

    /// <summary>
    /// Built only from sex-based defaults, with the hat, left weapon and all accessory slots empty.
    /// </summary>
    public static AvatarDisplay CreateDefaultAvatar(int sexNo)
    {

		AvatarDisplay tempAvatar = new AvatarDisplay(
			sexNo, //性別
			GetDefaultFaceId(sexNo),//顔
			GetDefaultHairId(sexNo), //髪型
			0,//裏ヘアー
			GetDefaultTopsId_org(sexNo),//上
			GetDefaultBottomsId_org(sexNo), //下
			0, //帽子
			1, //カラーなしアバター判定 0になるとアバター作れない
			GetDefaultRightWeaponId_org(),//右手武器
			0,//左手
			0,//アクセ１
			0,//アクセ2
			0,//アクセ3
			0);//アクセ４

		return tempAvatar;
    }

	/// <summary>
	/// The original IDs are filled in first, then SetFromIds converts them to parts. Weapons are
	/// reduced to the default model for their sub-kind by GetDefaultWeaponItemNo.
	/// </summary>
	static AvatarDisplay GetDefaultAvatar(AvatarDisplay ava){

		// デフォルトアバターに装備品を入れ込む
		AvatarDisplay tempAva = new AvatarDisplay();
		tempAva.sex_no = ava.sex_no;

		tempAva.tops_id_org = 3020011;
		tempAva.bottoms_id_org = 3030011;
		tempAva.head_id_org = 0;
		tempAva.hair_color_id_org = 1;

		tempAva.rightweapon_id_org = GetDefaultWeaponItemNo( ava.rightweapon_id_org );
		tempAva.leftweapon_id_org = GetDefaultWeaponItemNo( ava.leftweapon_id_org );

		if( tempAva.sex_no == 0 ){
			tempAva.hair_id_org = 1;
			tempAva.face_id_org = 1;
		}else{
			tempAva.hair_id_org = 64;
			tempAva.face_id_org = 64;
		}

		// IDからパーツへ変換
		tempAva.SetFromIds();

		return tempAva;
	}

	/// <summary>
	/// 0 passes straight through. A weapon maps to the NORMAL model for its sub-kind, for example a
	/// dagger gives DAGGER_NORMAL, and a shield maps to SHIELD_NORMAL. Any other kind or sub-kind
	/// gives 0. For nonzero numbers, itemData must contain the item.
	/// </summary>
	static int GetDefaultWeaponItemNo(int itemNo){
		if( itemNo == 0 ){
			return itemNo;
		}

		int retModeleNo = 0;

		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( itemNo );

		if( element.isWeaponCategory ){
			switch( element.itemsubKind ){
			case (byte)ItemElementBase.NewItemSubKind.SWORD:
				retModeleNo = (int)ItemElementBase.ITEM_MODEL_NO.SWORD_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.DAGGER:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.DAGGER_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.WAND:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.WAND_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.GLOVE:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.GLOVE_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.BOW:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.BOW_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.HARP:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.HARP_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.SPEAR:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.SPEAR_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.THROW:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.THROW_WEAPON_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.WHIP:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.WHIP_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.HALBERD:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.HALBERD_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.STICK:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.STICK_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.GRAPPLING:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.GRAPPLING_WEAPON_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.AXE:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.AXE_NORMAL;
				break;
			case (byte)ItemElementBase.NewItemSubKind.HAMMER:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.HAMMER_NORMAL;
				break;
			}
		}else if( element.isArmorCategory ){
			switch( element.itemsubKind ){
			case (byte)ItemElementBase.ITEM_SUB_KIND.ITEM_SUB_KIND_SHIELD:
				retModeleNo =  (int)ItemElementBase.ITEM_MODEL_NO.SHIELD_NORMAL;
				break;
			}

		}
		return retModeleNo;
	}
	
}
