/*
 * Stacks the container's children as rows and, on each Reposition, rebuilds the ActiveItems list
 * and a new chain of IceMoveItem wrappers headed by MoveItem.
 */
using System.Collections.Generic;
using UnityEngine;

// 列表容器：子节点即各行，Reposition 按 ItemSize.y 纵向排列并串成 First..Next 链表
public class IceItemContainer : MonoBehaviour, IItemLayer
{
    private readonly List<Transform> activeItems = new List<Transform>();
    private IceMoveItem first;

    public Vector2 ItemSize { get; set; } = new Vector2(400f, 60f);

    public List<Transform> ActiveItems
    {
        get { return activeItems; }
    }

    public IceMoveItem MoveItem
    {
        get { return first; }
    }

    public void Reposition()
    {
        activeItems.Clear();
        first = null;
        IceMoveItem last = null;
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform row = t.GetChild(i);
            // With the default row height of 60, the third child (i = 2) lands at y = -120.
            row.localPosition = new Vector3(0f, -i * ItemSize.y, 0f);
            activeItems.Add(row);
            // Wrappers are new on every call, and with no children MoveItem stays null.
            IceMoveItem item = new IceMoveItem();
            item.Trans = row;
            if (last == null) first = item; else last.Next = item;
            item.First = first;
            last = item;
        }
    }
}
