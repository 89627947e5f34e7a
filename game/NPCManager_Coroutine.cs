/*
 * Adds and removes NPCs in the shared npcList and rechecks their display conditions. Each Add task
 * calls back with null for a null element, loads a named resident effect and waits for it, then
 * hands off to AddNewNPCStart, which builds the controller and reports it. The siege and raid
 * variants end early, without creating an NPC or calling the callback, when the list already holds
 * an NPC with the same siege object ID or raid UID. The bulk methods walk the list from the end
 * and skip null entries.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class NPCManager : MonoBehaviour {
	public IEnumerator AddNPCTask(Action<FieldPlayerController> fldcl,NPCElement npcEle) {
		if(npcEle == null) {
			fldcl(null);
			yield break;
		}

		// When the element names a resident effect, its prefab is loaded before the NPC is
		// created. If the lookup finds no entry, the NPC is still created.
		if(npcEle.resident_effect_id != string.Empty) {
 
			EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(npcEle.resident_effect_id);
			if( ele != null ) {
				yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
			}
		}
		yield return AddNewNPCStart(fl => fldcl(fl), npcEle);
	}

	public IEnumerator AddNPCTaskSiegeObj(Action<FieldPlayerController> fldcl,NPCElement npcEle,int objID) {
		if(npcEle == null) {
			fldcl(null);
			yield break;
		}

		// This is a duplicate guard: only one NPC per siege object ID is created.
		foreach( var npc in this.npcList){
			if( npc.siegeObjectID == objID){
				yield break;
			}
		}

		if(npcEle.resident_effect_id != string.Empty) {
 
			EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(npcEle.resident_effect_id);
			if( ele != null ) {
				yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
			}
		}

		yield return AddNewNPCStart(fl => fldcl(fl), npcEle);
	}

	public IEnumerator AddNPCTaskUserRaidReward(Action<FieldPlayerController> fldcl,NPCElement npcEle,int raid_uid) {
		if(npcEle == null) {
			fldcl(null);
			yield break;
		}

		// Only one NPC per raid UID is created.
		var npcObj = this.npcList.Find(obj => obj.userRaidUID == raid_uid);
		if(npcObj != null) {
			yield break;
		}

		if(npcEle.resident_effect_id != string.Empty) {
 
			EffectElement ele = GlobalResources.GLOBAL_RESOURCES.effectData.find(npcEle.resident_effect_id);
			if( ele != null ) {
				yield return EffectManager.inst.LoadResidentEffectPrehabStart(ele);
			}
		}

		yield return AddNewNPCStart(fl => fldcl(fl), npcEle);
	}

	public void DestroyNPC( FieldPlayerController npcCtrl ) {
		npcList.Remove(npcCtrl as NPCController);
		Destroy(npcCtrl.gameObject);
	}
	/// <summary>
	/// Every NPC with this npcNo is removed. The loop runs backwards so that RemoveAt does not skip
	/// the next entry.
	/// </summary>
	public void DestroyNPC( int npc_no ) {
		for (int i = npcList.Count - 1; i >= 0; i--) {
			NPCController npcCtrl = this.npcList[i];
			if( npcCtrl == null ) {continue;}
			if( npcCtrl.NpcElement.npcNo == npc_no) {
				Destroy(npcCtrl.gameObject);
				npcList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// If several NPCs match, the last one found is the one destroyed. Removal happens after the
	/// foreach, because changing a list while enumerating it throws.
	/// </summary>
	public void DestroyNPCBySiegeObjID(int obj_id) {
		NPCController destroyObj = null;
		foreach(var npc in this.npcList) {
			if(npc.siegeObjectID == obj_id) {
				destroyObj = npc;
			}
		}

		if(destroyObj != null){
			npcList.Remove(destroyObj );
			Destroy(destroyObj.gameObject);
		}
	}


	/// <summary>
	/// Waits for questManager.isLoaded before running the single controller's check.
	/// </summary>
	public IEnumerator CheckDisp( NPCController npcCtrl ) {
		if( !npcCtrl ) {yield break;}

		if (GameSystem.inst.questManager.isLoaded == false) {
			yield return new WaitUntil(() => GameSystem.inst.questManager.isLoaded == true);
		}

		npcCtrl.CheckDisp(NPCConditionType.OTHER);
	}

	public void CheckDisp(NPCConditionType checkType) {
		for (int i = npcList.Count - 1; i >= 0; i--) {
			NPCController npcCtrl = this.npcList[i];
			if( npcCtrl == null ) {continue;}
			
			npcCtrl.CheckDisp(checkType);
		}
	}

    /// <summary>
    /// Update calls this once m_dispCheckInterval passes 5 seconds. Resetting the counter here also
    /// restarts the timer when the method is called directly.
    /// </summary>
    public void CheckDisplayAtLevelAndTime() {
        for (int i = npcList.Count - 1; i >= 0; i--) {
            NPCController npcCtrl = this.npcList[i];
            if (npcCtrl == null) { continue; }

            npcCtrl.CheckDispAtLevelAndTime();
        }
        m_dispCheckInterval = 0;
    }

    public void SetRenderQueue(int queue){
		for (int i = npcList.Count - 1; i >= 0; i--) {
			NPCController npcCtrl = this.npcList[i];
			if( npcCtrl == null ) {continue;}
			npcCtrl.SetRenderQueue(queue);
		}
	}

	public void ResetRenderQueue(){
		for (int i = npcList.Count - 1; i >= 0; i--) {
			NPCController npcCtrl = this.npcList[i];
			if( npcCtrl == null ) {continue;}
			npcCtrl.ResetRenderQueue();
		}
	}
}
