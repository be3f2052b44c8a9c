/*
 * Wraps the Transform of a road object so it can be shown, hidden and positioned, and releases it
 * by setting the reference to null. Only active and collider check for that null; the other
 * members need a live transform.
 */
using UnityEngine;

/// <summary> 场景对象（车辆、道具）的外壳：包装一个 Transform。 </summary>
public class DeObject
{
    /// <summary> 回收后为 null。 </summary>
    public Transform transform;

    public DeObject(Transform trans)
    {
        transform = trans;
    }

    public bool active
    {
        get { return transform != null && transform.gameObject.activeSelf; }
    }

    public Collider collider
    {
        get { return transform != null ? transform.GetComponent<Collider>() : null; }
    }

    public virtual void SetActiveRecursively(bool value, bool recursively = true)
    {
        // With recursively false, only this object's own active flag changes, through SetActive.
        if (recursively)
            transform.gameObject.SetActiveRecursively(value);
        else
            transform.gameObject.SetActive(value);
    }

    public virtual void Dispose()
    {
        transform = null;
    }

    /// <summary> local: 取本地坐标，否则取世界坐标。 </summary>
    public float GetX(bool local)
    {
        return local ? transform.localPosition.x : transform.position.x;
    }

    public float GetZ(bool local)
    {
        return local ? transform.localPosition.z : transform.position.z;
    }

    public void SetY(float y)
    {
        // position returns a copied Vector3, so y is changed on the copy and then written back.
        Vector3 pos = transform.position;
        pos.y = y;
        transform.position = pos;
    }
}
