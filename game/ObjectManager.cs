/*
 * Keeps a flat list of tagged objects from scene hierarchies and answers nearest-object queries.
 * AddObject records every descendant whose tag is in ObjTagNames. Remove and Cleanup prune the
 * list, and GetNearPosObject picks the closest recorded object with a given tag. m_ObjectList is
 * created in Awake, so adding an object before Awake runs would fail. ObjTagNames
 * is indexed by ObjType, so its order must match the enum, with Non acting as the count.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour 
{
	public enum ObjType
	{
		Chair,
		Non
	}

	private	List<GameObject>	m_ObjectList;


	private static string[] ObjTagNames = 
	{
		"Chair",	//ObjType.Chair
	};

	/// <summary>
	/// Out-of-range values return an empty string. For example, Non is index 1, which is past the
	/// one-element array.
	/// </summary>
	public static string GetTagName( ObjType type )
	{
		int type_index = (int)type;
		if( type_index >= 0 && type_index < ObjTagNames.Length ) return ObjTagNames[type_index];
		return string.Empty;
	}

	public static ObjType GetObjType( string tag_name )
	{
		// Non is 1, so only index 0 ("Chair") is compared.
		for( int i=0,iCnt=(int)ObjType.Non ; i<iCnt ; ++i )
		{
			if( ObjTagNames[i]==tag_name ) return (ObjType)i;
		}
		return ObjType.Non;
	}

	void Awake()
	{
		m_ObjectList = new List<GameObject>();
	}

	public void AddObject( GameObject map_obj )
	{
		AddHasTag( map_obj, ObjTagNames );
	}

	/// <summary>
	/// Only descendants are checked, never root_obj itself. Adding the same root twice records its
	/// objects twice.
	/// </summary>
	public void AddHasTag( GameObject root_obj, string tag )
	{
		int child_count = root_obj.transform.childCount;
		for( int n=0 ; n<child_count ; ++n )
		{
			GameObject child_obj = root_obj.transform.GetChild( n ).gameObject;

			if( child_obj.tag==tag )
			{
				m_ObjectList.Add( child_obj );
			}

			AddHasTag( child_obj, tag );
		}
	}

	public void AddHasTag( GameObject root_obj, string[] tags )
	{
		int child_count = root_obj.transform.childCount;
		for( int n=0 ; n<child_count ; ++n )
		{
			GameObject child_obj = root_obj.transform.GetChild( n ).gameObject;

			foreach(var tag in tags) {
				if( child_obj.tag == tag ) {
					m_ObjectList.Add( child_obj );
					break;
				}
			}

			AddHasTag( child_obj, tags );
		}
	}

	/// <summary>
	/// Only direct children of root_object are matched, not deeper descendants. At most one list
	/// entry is removed per child.
	/// </summary>
	public void Remove( GameObject root_object )
	{
		if( m_ObjectList==null || root_object==null ) return;

		int child_count = root_object.transform.childCount;
		for( int i=child_count-1 ; i>=0 ; --i )
		{
			GameObject child_object = root_object.transform.GetChild( i ).gameObject;

			for( int n=m_ObjectList.Count-1 ; n>=0 ; --n )
			{
				if( child_object==m_ObjectList[n] )
				{
					m_ObjectList.RemoveAt( n );
					break;
				}
			}
		}
	}

	public void Cleanup()
	{
		if( m_ObjectList==null ) return;

		for( int n=m_ObjectList.Count-1 ; n>=0 ; --n )
		{
			// The `!` check uses Unity's destroyed-object test, so entries whose objects have been
			// destroyed are dropped.
			if( !m_ObjectList[n] ) m_ObjectList.RemoveAt( n );
		}
	}

	public void Reset()
	{
		if( m_ObjectList==null ) return;

		m_ObjectList.Clear();
	}

	/// <summary>
	/// For example, with in_dis 5 and matches at distances 3 and 2, the result is the object at 2.
	/// On a tie the earlier entry is kept, and null is returned when nothing is in range.
	/// </summary>
	public GameObject GetNearPosObject( Vector3 in_pos, float in_dis, string tag )
	{
		GameObject result = null;
		float result_dis = 0.0f;
		for( int i=0 ; i<m_ObjectList.Count ; ++i )
		{
			GameObject obj = m_ObjectList[i];
			if( obj==null || obj.tag!=tag ) continue;

			float distance = Vector3.Distance( in_pos, obj.transform.position );
			if( distance>in_dis ) continue;
			if( result==null )
			{
				result = obj;
				result_dis = distance;
				continue;
			}

			if( distance<result_dis )
			{
				result = obj;
				result_dis = distance;
			}
		}
		return result;
	}

	/// <summary>
	/// For example, with position (0,0,0), forward (0,0,1) and scale z 2, the result is (0,-0.5,1).
	/// </summary>
	public static Vector3 GetSitInChairPos( Transform obj_tr )
	{
		Vector3 forward = obj_tr.localScale.z * 0.5f * obj_tr.forward;
		forward.y -= 0.5f;
		return obj_tr.position + forward;
	}
}
