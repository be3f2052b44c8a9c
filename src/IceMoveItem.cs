/*
 * A plain node that IceItemContainer.Reposition links; the last node's Next stays null.
 */
using UnityEngine;

// 列表中的一项：所在行、下一项、链表首项
public class IceMoveItem
{
    public Transform Trans;
    public IceMoveItem Next;
    public IceMoveItem First;
}
