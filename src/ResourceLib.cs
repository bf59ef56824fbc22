using UnityEngine;

/// <summary>
/// Helpers to create managers and to release objects and scenes safely.
/// </summary>
public static class ResourceLib
{
    /// <summary>
    /// Creates a new GameObject with the given name, keeps it in obj and adds a T to it.
    /// </summary>
    public static T CreateManager<T>(ref GameObject obj, string name) where T : Component
    {
        obj = new GameObject(name);
        return obj.AddComponent<T>();
    }

    public static void SafeDestroy(ref GameObject obj)
    {
        if (obj != null)
        {
            Object.Destroy(obj);
        }
        obj = null;
    }

    public static void SafeDispose(ref Scene scene)
    {
        if (scene != null)
        {
            scene.Dispose();
        }
        scene = null;
    }
}
