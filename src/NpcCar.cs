/*
 * Manages pooled NPC cars. GenerateNpcCars counts the live NpcCar entries in activeCars and adds
 * cars up to Global.maxNpcCarNum, placing each at a spot ahead of the camera that FindPlace picks
 * in up to three random tries. Dispose kills the car's tweens before returning its object to the
 * pool.
 */
using UnityEngine;
using IceEngine.Utils;

/// <summary> 路上的 NPC 车辆：从对象池取出，驶过镜头后放回。 </summary>
public class NpcCar : Car
{
    /// <summary> 新车出现在镜头前方的距离范围。 </summary>
    const float AHEAD_MIN = 120f, AHEAD_MAX = 220f;
    /// <summary> 同一车道前后车的最小间距。 </summary>
    const float LANE_GAP = 25f;

    public NpcCar(int type, Transform trans)
        : base(type, trans)
    {
    }

    public override void Dispose()
    {
        if (transform)
        {
            Transform trans = transform;
            Go.killAllTweensWithTarget(trans);
            base.Dispose();
            SafeObjPool<GameObject>.Put(trans.gameObject);
        }
    }

    /// <summary> 保持 Global.maxNpcCarNum 辆车在镜头前方。 </summary>
    public static void GenerateNpcCars()
    {
        GameObject[] prefabs = Game.Instance.npcCarPrefabs;
        int count = 0;
        foreach (Car car in activeCars)
        {
            if (car is NpcCar && car.transform != null) count++;
        }
        // Stops early when FindPlace fails, leaving fewer cars until a later call.
        for (; count < Global.maxNpcCarNum; count++)
        {
            Vector3 pos;
            if (!FindPlace(out pos)) return;
            int type = Random.Range(0, prefabs.Length);
            GameObject go = SafeObjPool<GameObject>.Get(prefabs[type]);
            new NpcCar(type, go.transform);
            // Keeps the prefab's own height; FindPlace only picks x and z.
            pos.y = go.transform.position.y;
            go.transform.position = pos;
        }
    }

    /// <summary> 在镜头前方随机找一条车道上的空位。 </summary>
    public static bool FindPlace(out Vector3 pos)
    {
        float camZ = Camera.main.transform.position.z;
        float[] lanes = Global.RANDOM_OBJ_POSX;
        // Two cars count as sharing a lane when their x values differ by less than half the
        // spacing of the first two lanes. With lanes 10 apart, a car 4 away in x and 20 away in z
        // blocks the spot.
        float halfLane = (lanes[1] - lanes[0]) / 2;
        for (int tries = 0; tries < 3; tries++)
        {
            pos = new Vector3(lanes[Random.Range(0, lanes.Length)], 0f, camZ + Random.Range(AHEAD_MIN, AHEAD_MAX));
            bool free = true;
            foreach (Car car in activeCars)
            {
                if (car.transform == null) continue;
                Vector3 p = car.transform.position;
                if (Mathf.Abs(p.x - pos.x) < halfLane && Mathf.Abs(p.z - pos.z) < LANE_GAP)
                {
                    free = false;
                    break;
                }
            }
            if (free) return true;
        }
        pos = Vector3.zero;
        return false;
    }
}
