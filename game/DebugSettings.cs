/*
 * Keeps an inspector-filled list of test occupation presets on an object that survives scene
 * loads. It copies one preset's sex and part names onto an AvatarDisplay, turning each name into
 * an id with AvatarDisplay.PartIdFromName.
 */
using UnityEngine;


public class DebugSettings : MonoBehaviour
{

	public ProtoTestOccupationData[] protoTestOccupationDataS;

	void Awake()
	{
		// Keeps this object alive across scene loads so the preset list stays reachable from later
		// scenes.
		DontDestroyOnLoad(this.gameObject);
	}


	public void CreateOccupationAvatarTest(AvatarDisplay avaDisp, ProtoTestOccupationData data)
	{
		avaDisp.sex_no = data.sex;
		avaDisp.face_id = AvatarDisplay.PartIdFromName(data.faceName);
		avaDisp.hair_id = AvatarDisplay.PartIdFromName(data.hairName);
		avaDisp.tops_id = AvatarDisplay.PartIdFromName(data.topName);
		avaDisp.bottoms_id = AvatarDisplay.PartIdFromName(data.bottomName);
		avaDisp.rightweapon_id = AvatarDisplay.PartIdFromName(data.weaponName);
	}


	[System.Serializable]
	public class ProtoTestOccupationData
	{
		public int row;
		public int column;
		public int sex;
		public string name;
		public string faceName;
		public string hairName;
		public string topName;
		public string bottomName;
		public string weaponName;
		public int attackId, skillIdA, skillIdB, slillIdC;

		public ProtoTestOccupationData()
		{

		}
	}
}
