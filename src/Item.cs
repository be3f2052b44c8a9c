/*
 * Holds the item type codes and wraps a pooled road item. MoveTo starts a magnet pull that
 * UpdateMove advances each frame until the target is gone, HitTest checks an enabled collider
 * against the given bounds, and Dispose pools the object and clears the pull.
 */
using UnityEngine;
using IceEngine.Utils;

/// <summary> 道具类型，与 GameScene.itemPrefabs 的下标一致。 </summary>
public static class ITEM
{
    public const int TYPE_COIN = 0;
    public const int TYPE_MAGNET = 1;
    public const int TYPE_GOD = 2;
    public const int TYPE_LIFE_ADD = 3;
    public const int TYPE_BLOCKTRAFFIC = 4;
}

/// <summary> 路上的道具：金币、磁铁、无敌、加命、路障。 </summary>
public class Item : DeObject
{
    /// <summary> 被磁铁吸引时每秒比车多走的距离。 </summary>
    const float PULL_SPEED = 60f;

    public int Type;
    /// <summary> 正被磁铁吸向车。 </summary>
    public bool isMoving;
    Transform target;

    public Item(int type, Transform trans)
        : base(trans)
    {
        Type = type;
    }

    public void MoveTo(Transform target)
    {
        this.target = target;
        isMoving = true;
    }

    /// <summary> 每帧向目标靠近。 </summary>
    public void UpdateMove()
    {
        if (!isMoving || transform == null) return;
        if (target == null)
        {
            isMoving = false;
            return;
        }
        Vector3 pos = transform.position;
        Vector3 to = target.position;
        float dis = Vector3.Distance(pos, to);
        // Adding the car's speed lets the item catch a moving car: with Game.moveSpeed.z = 40 and
        // a 0.02 s frame, step = (40 + 60) × 0.02 = 2 units.
        float step = (Game.moveSpeed.z + PULL_SPEED) * Time.deltaTime;
        // Within one step it snaps onto the target, so it never overshoots and dis is never zero
        // in the division.
        transform.position = dis <= step ? to : pos + (to - pos) * (step / dis);
    }

    public bool HitTest(Bounds bounds)
    {
        Collider c = collider;
        return c != null && c.enabled && c.bounds.Intersects(bounds);
    }

    /// <summary> 放回对象池。 </summary>
    public override void Dispose()
    {
        if (transform)
        {
            transform.parent = null;
            SafeObjPool<GameObject>.Put(transform.gameObject);
        }
        isMoving = false;
        target = null;
        base.Dispose();
    }
}
