/*
 * Loads and instantiates the main-UI anchor prefab under a parent and exposes its five serialized
 * UIAnchor references. On Awake it renames the root and points each active child UIAnchor at
 * UICamera.mainCamera.
 */
using UnityEngine;

public class NGUIAnchores : MonoBehaviour {

	[SerializeField] private UIAnchor m_anchor_bottom_left;
    [SerializeField] private UIAnchor m_anchor_center;
    [SerializeField] private UIAnchor m_anchor_party;
    [SerializeField] private UIAnchor m_anchor_npc_name;
	[SerializeField] private UIAnchor m_anchor_mob_name;

    public static NGUIAnchores Create( Transform parent ) {
        string path = "ui/MainUI/NGUIAnchores";
        GameObject prefab = Resources.Load<GameObject>( path );
        // If Resources.Load finds nothing at the path, Instantiate throws. The prefab's root must
        // carry an NGUIAnchores component, or this returns null.
        return Instantiate( prefab, parent ).GetComponent<NGUIAnchores>();
    }

    public UIAnchor anchor_bottom_left {
        get { return m_anchor_bottom_left; }
    }
    public UIAnchor anchor_center {
        get { return m_anchor_center; }
    }
    public UIAnchor anchor_party {
        get { return m_anchor_party; }
    }
    public UIAnchor anchor_npc_name {
        get { return m_anchor_npc_name; }
    }
	public UIAnchor anchor_mob_name {
		get { return m_anchor_mob_name; }
	}

    public void Awake() {
        name = "StaticUI Root (2D)";

        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
        for ( int i = anchors.Length - 1; 0 <= i; i-- ) { // 子オブジェクトを探す場合、それを無効にしていると探索できないので
            anchors[i].uiCamera = UICamera.mainCamera;
        }
    }

}
