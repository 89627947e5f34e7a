/*
 * Debug panel for numbered equipment sets. OnGUI_Draw draws the controls each frame, reads the set
 * number from a text field and starts one of three coroutines for the chosen set. Saving first
 * fetches the current equip list and then sends it to the server. Loading first fetches the
 * inventory so that it can turn item UIDs into names before it prints the loaded set to chat.
 * Equipping asks the server to apply the set, posts the result, fetches fresh inventory and equip
 * data, and then rebuilds the player's avatar from that data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EquipSetDebug : MonoBehaviour{
	private int state = 0;
	private int stateMax = 1;
	private int setNo = 1;
	private string inputSetNo = "1";

	public EquipSetDebug()
	{
	}

	/// <summary>
	/// Reads the first value of the constant entry as an integer and falls back to 3 when the entry
	/// is missing; int.Parse throws if that value is not numeric.
	/// </summary>
	private int GetEquipSetDefaultSetNoMax()
	{
		ConstElement constElem = GlobalResources.GLOBAL_RESOURCES.constData.Find (GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX);

		int defaultSetNoMax = (constElem != null) ? int.Parse (constElem.value [0]) : 3;

		return defaultSetNoMax;

	}

	public void OnGUI_Draw(float cx,float bw,float bm,float bh, float wy){
		// The area's left edge centres the width of four buttons plus three gaps on cx, e.g.
		// cx=500, bw=100, bm=10 gives 500-(400+30)/2=285; the area itself is six buttons wide and
		// twelve tall.
		int btnMax = 4; 
		Rect btnRect = new Rect (cx - (bw * btnMax + bm * (btnMax - 1)) / 2,
			               wy,
			               bw * 6,
			               bh * 12);

		GUILayout.BeginArea (btnRect);
		GUILayout.BeginHorizontal ();

		if (GUILayout.Button ("<", GUILayout.Width (bw), GUILayout.Height (bh))) {
			// The arrows wrap state within 0..stateMax-1; with stateMax at 1, both arrows leave
			// state at 0, so only the state 0 controls are ever drawn.
			state--;
			if (state < 0) {
				state = stateMax - 1;
			}
		}

		// A button with an empty body serves as a label showing the 1-based position.
		if (GUILayout.Button (string.Format ("装備セット\n{0}/{1}", state + 1, stateMax), GUILayout.Width (bw), GUILayout.Height (bh))) {
		}

		if (GUILayout.Button (">", GUILayout.Width (bw), GUILayout.Height (bh))) {
			state++;
			if (state >= stateMax) {
				state = 0;
			}
		}
			
		GUILayout.EndHorizontal ();

		if (state == 0) {
			GUILayout.BeginHorizontal ();
			if (GUILayout.Button (string.Format("装備セット\n保存通信\n({0})",setNo), GUILayout.Width (bw), GUILayout.Height (bh))) {
				// Each coroutine receives setNo by value, so later edits to the field do not
				// change a request already running.
				CommonUtilBase.StartCoroutine(Test_EquipSetSaveStart(setNo));
			}
			if (GUILayout.Button (string.Format("装備セット\n読み込み通信\n({0})",setNo), GUILayout.Width (bw), GUILayout.Height (bh))) {
				CommonUtilBase.StartCoroutine(Test_EquipSetLoadStart(setNo));
			}

			if (GUILayout.Button (string.Format("装備セット\n装備変更通信\n({0})",setNo), GUILayout.Width (bw), GUILayout.Height (bh))) {
				CommonUtilBase.StartCoroutine(Test_EquipSetEquipStart(setNo));
			}

			if (GUILayout.Button (string.Format("SetNo:"), GUILayout.Width (bw), GUILayout.Height (bh))) {
			}

			// setNo is parsed again every frame, after the buttons above have used it, so the
			// labels and clicks reflect the previous frame's value. An unparsable entry falls back
			// to 1, and any number is clamped to 1..5 while the field keeps the typed text, e.g.
			// "9" shows as 9 but sends 5.
			inputSetNo = GUILayout.TextField(inputSetNo, GUILayout.Width (bw), GUILayout.Height (bh));
			if (!int.TryParse (inputSetNo, out setNo)) {
				setNo = 1;
			}
				
			setNo = Mathf.Max (1, setNo);
			setNo = Mathf.Clamp (setNo, 1, 5);

			GUILayout.EndHorizontal ();
		}
					
		GUILayout.EndArea ();
	}

	/// <summary>
	/// Runs two requests in order: eqRes must be filled by the equip-list callback before the save
	/// call reads its equipped and avatar lists. Only the save's result code is posted to chat.
	/// </summary>
	System.Collections.IEnumerator Test_EquipSetSaveStart(int setNo){
		EquipListResponsePacket eqRes = null;
		yield return CommonApi.GetEquipInfoListStart (

			(res)=>{
				eqRes = res;
			}

		);

		yield return CommonApi.EquipSetSaveStart (
			(response) => {
				string debugResultText = string.Empty;
				debugResultText += string.Format("CommonApi.SaveEquipSetStart={0}\n",response.result);
				Chat.AddMessage("<SYSTEM>", debugResultText, ChatType.ANNOUNCE, 0, false, 0);
			}
		,setNo,eqRes.inEquipItemList,eqRes.avatarItemList);
	}
		
	/// <summary>
	/// Fills bagList before the load request so the load callback can resolve names for every UID
	/// it prints.
	/// </summary>
	System.Collections.IEnumerator Test_EquipSetLoadStart(int setNo){
		List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
		yield return CommonApi.GetInventoryItemListStart (
			inventory=>
			{
				foreach(InventoryListResponsePacket.Bag bag in inventory.inBag)
				{
					bagList.Add(bag);
				}
			}
			);

		yield return CommonApi.EquipSetLoadStart (
			(response) => {
				string debugResultText = string.Empty;
				// Format slots 0 to 17 hold the nine equipped and nine avatar UIDs, and slots 18
				// to 35 hold the matching names in the same order, so each UID is printed as
				// uid(name).
				debugResultText += string.Format("CommonApi.EquipSetLoadStart\n"
					+ "Equip[top={0}({18}) bottom={1}({19}) cap={2}({20}) wep1={3}({21}) wep2={4}({22}) acc1={5}({23}) acc2={6}({24}) acc3={7}({25}) acc4={8}({26})]\n"
					+ "Avatar[top={9}({27}) bottom={10}({28}) cap={11}({29}) wep1={12}({30}) wep2={13}({31}) acc1={14}({32}) acc2={15}({33}) acc3={16}({34}) acc4={17}({35})]",
					response.TopsUID,
					response.BottomsUID,
					response.CapsUID,
					response.Weapon1UID,
					response.Weapon2UID,
					response.Accessory1UID,
					response.Accessory2UID,
					response.Accessory3UID,
					response.Accessory4UID,
					response.avatarTopsUID,
					response.avatarBottomsUID,
					response.avatarCapsUID,
					response.avatarWeapon1UID,
					response.avatarWeapon2UID,
					response.avatarAccessory1UID,
					response.avatarAccessory2UID,
					response.avatarAccessory3UID,
					response.avatarAccessory4UID,
					GetItemName(bagList,response.TopsUID),
					GetItemName(bagList,response.BottomsUID),
					GetItemName(bagList,response.CapsUID),
					GetItemName(bagList,response.Weapon1UID),
					GetItemName(bagList,response.Weapon2UID),
					GetItemName(bagList,response.Accessory1UID),
					GetItemName(bagList,response.Accessory2UID),
					GetItemName(bagList,response.Accessory3UID),
					GetItemName(bagList,response.Accessory4UID),
					GetItemName(bagList,response.avatarTopsUID),
					GetItemName(bagList,response.avatarBottomsUID),
					GetItemName(bagList,response.avatarCapsUID),
					GetItemName(bagList,response.avatarWeapon1UID),
					GetItemName(bagList,response.avatarWeapon2UID),
					GetItemName(bagList,response.avatarAccessory1UID),
					GetItemName(bagList,response.avatarAccessory2UID),
					GetItemName(bagList,response.avatarAccessory3UID),
					GetItemName(bagList,response.avatarAccessory4UID)
					);
				Chat.AddMessage("<SYSTEM>", debugResultText, ChatType.ANNOUNCE, 0, false, 0);
			}
		,setNo);
	}

	/// <summary>
	/// Finds the first bag entry whose itemUniqueNo matches, then looks up the master item by that
	/// entry's itemNo. It returns "--" when the UID is 0 or negative, when no bag entry matches, or
	/// when the master data has no such item.
	/// </summary>
	string GetItemName(List<InventoryListResponsePacket.Bag> bagList, long itemUID){
		int imgObjIdx = bagList.FindIndex(bag=>bag.itemUniqueNo == itemUID);
		if(imgObjIdx >= 0 && itemUID > 0){
			InventoryListResponsePacket.Bag item = bagList [imgObjIdx];
			ItemElement eq = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.itemNo );
			if(eq != null){
				return eq.jpName;
			}
		}
		return "--";
	}

	/// <summary>
	/// The equip request comes first, so the inventory and equip list fetched afterwards reflect
	/// the set that was just applied. The result is posted to chat, with each failList entry on its
	/// own line when there are any.
	/// </summary>
	System.Collections.IEnumerator Test_EquipSetEquipStart(int setNo){
		yield return CommonApi.EquipSetEquipStart (
			(response) => {
				string debugResultText = string.Empty;
				debugResultText += string.Format("CommonApi.EquipSetEquipStart={0}\n",response.result);
				if(response.failList.Length > 0){
					debugResultText += "failList\n";
					for(int i = 0;i < response.failList.Length;i++){
						debugResultText += response.failList[i].ToString() + "\n";
					}
				}
				Chat.AddMessage("<SYSTEM>", debugResultText, ChatType.ANNOUNCE, 0, false, 0);
			}
		,setNo);

		List<InventoryListResponsePacket.Bag> bagList = new List<InventoryListResponsePacket.Bag>();
		yield return CommonApi.GetInventoryItemListStart (
			inventory=>
			{
				bagList.AddRange(inventory.inBag);
			}
		);

		var eqPacket = default(EquipListResponsePacket);
		yield return NetManager.inst.ExchangePacket< EquipListResponsePacket >(
			new Action< EquipListResponsePacket >( equipList => {
				eqPacket = equipList;
			}
			), new EquipListRequestPacket());
		{
			// Equipped slots are read by position: indices 3, 4, 2, 0, 1, 5, 6, 8 and 9 fill the
			// top, bottom, cap, wep1, wep2 and acc1 to acc4 labels, and index 7 is not read.
			// Avatar slots 0 to 8 are read in label order.
			string debugResultText = string.Format("CommonApi.EquipSetLoadStart\n"
				+ "Equip[top={0}({18}) bottom={1}({19}) cap={2}({20}) wep1={3}({21}) wep2={4}({22}) acc1={5}({23}) acc2={6}({24}) acc3={7}({25}) acc4={8}({26})]\n"
				+ "Avatar[top={9}({27}) bottom={10}({28}) cap={11}({29}) wep1={12}({30}) wep2={13}({31}) acc1={14}({32}) acc2={15}({33}) acc3={16}({34}) acc4={17}({35})]",
				eqPacket.inEquipItemList[3],
				eqPacket.inEquipItemList[4],
				eqPacket.inEquipItemList[2],
				eqPacket.inEquipItemList[0],
				eqPacket.inEquipItemList[1],
				eqPacket.inEquipItemList[5],
				eqPacket.inEquipItemList[6],
				eqPacket.inEquipItemList[8],
				eqPacket.inEquipItemList[9],
				eqPacket.avatarItemList[0],
				eqPacket.avatarItemList[1],
				eqPacket.avatarItemList[2],
				eqPacket.avatarItemList[3],
				eqPacket.avatarItemList[4],
				eqPacket.avatarItemList[5],
				eqPacket.avatarItemList[6],
				eqPacket.avatarItemList[7],
				eqPacket.avatarItemList[8],
				GetItemName(bagList,eqPacket.inEquipItemList[3]),
				GetItemName(bagList,eqPacket.inEquipItemList[4]),
				GetItemName(bagList,eqPacket.inEquipItemList[2]),
				GetItemName(bagList,eqPacket.inEquipItemList[0]),
				GetItemName(bagList,eqPacket.inEquipItemList[1]),
				GetItemName(bagList,eqPacket.inEquipItemList[5]),
				GetItemName(bagList,eqPacket.inEquipItemList[6]),
				GetItemName(bagList,eqPacket.inEquipItemList[8]),
				GetItemName(bagList,eqPacket.inEquipItemList[9]),
				GetItemName(bagList,eqPacket.avatarItemList[0]),
				GetItemName(bagList,eqPacket.avatarItemList[1]),
				GetItemName(bagList,eqPacket.avatarItemList[2]),
				GetItemName(bagList,eqPacket.avatarItemList[3]),
				GetItemName(bagList,eqPacket.avatarItemList[4]),
				GetItemName(bagList,eqPacket.avatarItemList[5]),
				GetItemName(bagList,eqPacket.avatarItemList[6]),
				GetItemName(bagList,eqPacket.avatarItemList[7]),
				GetItemName(bagList,eqPacket.avatarItemList[8])
			);
		}

		// Rebuilds the avatar from the freshly fetched packet and bag contents. The cast requires
		// PlayerController.inst to be a FieldPlayerController and throws InvalidCastException
		// otherwise.
		yield return GameSystem.inst.StartCoroutine(
			AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst,eqPacket,bagList.ToArray()));
	}
}
