/*
 * Extension methods that replace or offset one axis of a Transform's local position or local
 * scale. Each builds a whole new Vector3, because localPosition and localScale return struct
 * copies and a single field of them cannot be assigned directly.
 */
using UnityEngine;

public static class TransformExtend {
	public static void SetLocalPosX(this Transform self, float posx)
	{
		// The other two axes are read back from the current localPosition, so only x changes;
		// (1,2,3) with posx 5 becomes (5,2,3).
		Vector3 pos = new Vector3(posx, self.localPosition.y, self.localPosition.z);
		self.localPosition = pos;
	}
	
	public static void SetLocalPosY(this Transform self, float posy)
	{
		Vector3 pos = new Vector3(self.localPosition.x, posy, self.localPosition.z);
		self.localPosition = pos;
	}
	
	public static void SetLocalPosZ(this Transform self, float posz)
	{
		Vector3 pos = new Vector3(self.localPosition.x, self.localPosition.y, posz);
		self.localPosition = pos;
	}

	public static void AddLocalPosX(this Transform self, float addx)
	{
		// The offset is applied in parent space, so (1,2,3) with addx 0.5 becomes (1.5,2,3).
		Vector3 pos = new Vector3(self.localPosition.x + addx, self.localPosition.y, self.localPosition.z);
		self.localPosition = pos;
	}
	
	public static void AddLocalPosY(this Transform self, float addy)
	{
		Vector3 pos = new Vector3(self.localPosition.x, self.localPosition.y + addy, self.localPosition.z);
		self.localPosition = pos;
	}
	
	public static void AddLocalPosZ(this Transform self, float addz)
	{
		Vector3 pos = new Vector3(self.localPosition.x, self.localPosition.y, self.localPosition.z + addz);
		self.localPosition = pos;
	}
	
	public static void SetLocalScaleX(this Transform self, float scale)
	{
		// Scale here is relative to the parent; y and z keep their current local values.
		Vector3 vec = new Vector3(scale, self.localScale.y, self.localScale.z);
		self.localScale = vec;
	}
	
	public static void SetLocalScaleY(this Transform self, float scale)
	{
		Vector3 vec = new Vector3(self.localScale.x, scale, self.localScale.z);
		self.localScale = vec;
	}
	
	public static void SetLocalScaleZ(this Transform self, float scale)
	{
		// Only z is replaced, so a scale of (2,2,2) with 0.5 becomes (2,2,0.5).
		Vector3 vec = new Vector3(self.localScale.x, self.localScale.y, scale);
		self.localScale = vec;
	}

}
