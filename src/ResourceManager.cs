using UnityEngine;

/// <summary>
/// Hands out the game's prefabs by PrefabID. Each prefab is loaded from Resources on first use, so
/// GetPrefab works before the manager itself is created.
/// </summary>
public class ResourceManager : Manager
{
    private const string PREFAB_PATH = "Prefabs/";

    private static GameObject[] s_prefabs = new GameObject[(int)PrefabID.Size];

    public static GameObject GetPrefab(PrefabID id)
    {
        if (s_prefabs[(int)id] == null)
        {
            s_prefabs[(int)id] = Resources.Load(PREFAB_PATH + id) as GameObject;
        }
        return s_prefabs[(int)id];
    }
}
