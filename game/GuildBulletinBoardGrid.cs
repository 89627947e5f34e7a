/*
 * Stacks the children of this transform in one column, starting at y = 0 and moving downward, then
 * refreshes the scrollbars of the nearest UIDraggablePanel above it. A Reposition call made before
 * Start only sets repositionNow, and Update acts on it later, so layout never runs before Start.
 * Because of ExecuteInEditMode, setting repositionNow in the inspector also relays the children in
 * the editor.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class GuildBulletinBoardGrid : MonoBehaviour
{
    public bool hideInactive = true;
    public bool repositionNow;
    public bool sorted;
    public float cellSpace;
    private bool mStarted;

    private void Start()
    {
        this.mStarted = true;
        this.Reposition();
    }

    private void Update()
    {
        if (this.repositionNow)
        {
            this.repositionNow = false;
            this.Reposition();
        }
    }

    private int SortByName(Transform a, Transform b)
    {
        return string.Compare(a.name, b.name);
    }

    public void Reposition()
    {
        if (!this.mStarted)
        {
            // Deferred: Start lays out anyway, and Update clears the flag.
            this.repositionNow = true;
        }
        else
        {
            Transform transform = this.transform;
            System.Collections.Generic.List<Transform> list = new System.Collections.Generic.List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // When hideInactive is set, inactive children are left out here. The same test at
                // the placement loop therefore passes for every collected item.
                if (child && (!this.hideInactive || NGUITools.GetActive(child.gameObject)))
                {
                    list.Add(child);
                }
            }
            if (this.sorted)
            {
                // Children are ordered by name with string.Compare, which uses the current
                // culture.
                list.Sort(new Comparison<Transform>(this.SortByName));
            }
            float posY = 0f;
            int j = 0;
            int count = list.Count;
            while (j < count)
            {
                Transform item = list[j];
                if (NGUITools.GetActive(item.gameObject) || !this.hideInactive)
                {
                    float z = item.localPosition.z;
                    // Rows default to 215 units high unless the item has a BoxCollider. For
                    // example, colliders 100 high with cellSpace 10 place rows at y = 0, -110,
                    // -220.
                    float height = 215f;
                    BoxCollider box = item.gameObject.GetComponent<BoxCollider>();
                    if (box != null)
                    {
                        height = box.size.y;
                    }
                    item.localPosition = new Vector3(0f, posY, z);
                    height += this.cellSpace;
                    posY -= height;
                }
                j++;
            }
            UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(base.gameObject);
            if (draggablePanel != null)
            {
                draggablePanel.UpdateScrollbars(true);
            }
        }
    }
}
