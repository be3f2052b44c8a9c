/*
 * One police car that starts off the road, since construction ends with Dispose. While transform
 * is null, each Active call has a 5% chance to place it via NpcCar.FindPlace, reset its driving
 * state and start the siren.
 */
using UnityEngine;

/// <summary> 警车：场景里唯一的一辆，不在路上时不时重新出现在前方车道，响着警笛。 </summary>
public class PoliceCar : Car
{
    public const int TYPE = 4;
    /// <summary> 每次 Active() 调用时重新出现的机会。 </summary>
    const float CHANCE = 0.05f;

    Transform trans;
    AudioSource siren;

    public PoliceCar(Transform trans)
        : base(TYPE, trans)
    {
        this.trans = trans;
        siren = trans.GetComponent<AudioSource>();
        soundOff = LocalDB.soundOff;
        Dispose();
    }

    public bool soundOff
    {
        set
        {
            siren.mute = value;
        }
    }

    /// <summary> 不在路上时，不时出现在镜头前方的空车道上。 </summary>
    public void Active()
    {
        // Random.value above CHANCE returns, so about one call in twenty searches for a place.
        if (transform != null || Random.value > CHANCE) return;
        Vector3 pos;
        if (!NpcCar.FindPlace(out pos)) return;
        transform = trans;
        Go.killAllTweensWithTarget(trans);
        state = ST_NORMAL;
        Speed = 0f;
        IsCollider = false;
        isOvertaked = false;
        SetActiveRecursively(true);
        pos.y = originPosY[trans.name];
        trans.position = pos;
        siren.Play();
    }

    public override void Dispose()
    {
        siren.Stop();
        base.Dispose();
    }
}
