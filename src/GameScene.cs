/*
 * Keeps a road going ahead of the main camera by moving passed ground pieces to the front. It
 * fills the space 60 to 200 units ahead with pooled items. Spawned items are kept in list_items,
 * which UpdateItems, GetItem and RemoveItemCollider walk and ClearRoadItem disposes and empties.
 * InitScene puts the roads back where Awake found them and clears the items.
 */
using UnityEngine;
using System.Collections.Generic;
using IceEngine.Utils;

/// <summary> 游戏场景：循环的路面与路上的道具。 </summary>
public class GameScene : MonoBehaviour
{
    /// <summary> 道具出现在镜头前方的范围。 </summary>
    const float ITEM_AHEAD_MIN = 60f, ITEM_AHEAD_MAX = 200f;
    const int COIN_NUM = 5;
    const float COIN_GAP = 5f;
    /// <summary> 一组道具是特殊道具（而非一行金币）的机会。 </summary>
    const float SPECIAL_CHANCE = 0.15f;

    public Transform[] grounds;
    public float groundLength = 100f;
    /// <summary> 下标为 ITEM 类型。 </summary>
    public GameObject[] itemPrefabs;

    public List<Item> list_items = new List<Item>();

    /// <summary>
    /// Recorded in Awake so InitScene can reset the roads.
    /// </summary>
    Vector3[] groundStartPos;
    /// <summary>
    /// The z where the next item group starts; it is 0 after a clear.
    /// </summary>
    float nextItemZ;

    static GameScene _instance;

    public static GameScene Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (GameScene)FindObjectOfType(typeof(GameScene));
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        groundStartPos = new Vector3[grounds.Length];
        for (int i = 0; i < grounds.Length; i++)
        {
            groundStartPos[i] = grounds[i].position;
        }
    }

    public void InitScene()
    {
        for (int i = 0; i < grounds.Length; i++)
        {
            grounds[i].position = groundStartPos[i];
        }
        ClearRoadItem();
    }

    /// <summary> 镜头越过的路面移到最前面。 </summary>
    public void UpdateGround()
    {
        float camZ = Camera.main.transform.position.z;
        foreach (Transform ground in grounds)
        {
            if (ground.position.z + groundLength < camZ)
            {
                // For example, with roads at 0, 100 and 200 and a length of 100, a camera at 101
                // gives 0+100 < 101, so road 0 jumps by 300 to z 300, right after the road at 200.
                ground.position += new Vector3(0f, 0f, groundLength * grounds.Length);
            }
        }
    }

    /// <summary> 在镜头前方铺道具：多为一行金币，不时是磁铁、无敌、加命或路障。 </summary>
    public void GenerateAllItems()
    {
        float camZ = Camera.main.transform.position.z;
        // After a clear, or once the camera has outrun it, placing restarts at least 60 ahead of
        // the camera.
        if (nextItemZ < camZ + ITEM_AHEAD_MIN) nextItemZ = camZ + ITEM_AHEAD_MIN;
        float[] lanes = Global.RANDOM_OBJ_POSX;
        while (nextItemZ < camZ + ITEM_AHEAD_MAX)
        {
            float x = lanes[Random.Range(0, lanes.Length)];
            if (Random.value < SPECIAL_CHANCE)
            {
                // Random.Range with ints excludes its maximum, so the +1 lets TYPE_BLOCKTRAFFIC be
                // chosen.
                AddItem(Random.Range(ITEM.TYPE_MAGNET, ITEM.TYPE_BLOCKTRAFFIC + 1), x, nextItemZ);
            }
            else
            {
                for (int i = 0; i < COIN_NUM; i++)
                {
                    AddItem(ITEM.TYPE_COIN, x, nextItemZ + i * COIN_GAP);
                }
                // For example, with nextItemZ at 60 the coins sit at 60, 65, 70, 75 and 80, the
                // value moves to 85, and then a gap of 20 to 40 is added.
                nextItemZ += COIN_NUM * COIN_GAP;
            }
            nextItemZ += Random.Range(20f, 40f);
        }
    }

    void AddItem(int type, float x, float z)
    {
        // The type is used directly as an index into itemPrefabs.
        GameObject prefab = itemPrefabs[type];
        GameObject go = SafeObjPool<GameObject>.Get(prefab);
        go.transform.position = new Vector3(x, prefab.transform.position.y, z);
        Item item = new Item(type, go.transform);
        // Colliders are switched back on because RemoveItemCollider switches them off on listed
        // items.
        item.collider.enabled = true;
        list_items.Add(item);
    }

    /// <summary> 被磁铁吸引的金币飞向车。 </summary>
    public void UpdateItems()
    {
        // Going from the end keeps the remaining indices valid if an item leaves list_items during
        // UpdateMove.
        for (int i = list_items.Count - 1; i >= 0; i--)
        {
            list_items[i].UpdateMove();
        }
    }

    public List<Item> GetItem(int type)
    {
        // Returns a fresh list, so changing it does not change list_items.
        List<Item> items = new List<Item>();
        foreach (Item item in list_items)
        {
            if (item.Type == type) items.Add(item);
        }
        return items;
    }

    /// <summary> 撞车后道具不再可碰。 </summary>
    public void RemoveItemCollider()
    {
        foreach (Item item in list_items)
        {
            item.collider.enabled = false;
        }
    }

    /// <summary> 收回路上所有道具。 </summary>
    public void ClearRoadItem()
    {
        foreach (Item item in list_items)
        {
            item.Dispose();
        }
        list_items.Clear();
        // Zero sends the next GenerateAllItems back to camera+60 through its clamp.
        nextItemZ = 0f;
    }

    public void DestroyGameScene()
    {
        ClearRoadItem();
    }
}
