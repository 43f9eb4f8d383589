/*
 * Caches prefabs and other assets loaded from Resources in static dictionaries keyed by
 * "directory_name", and instantiates copies of cached prefabs. A prefab request checks the cache
 * first, loads from "directory/name" on a miss and stores the result. Both dictionaries are
 * created in the constructor, so Instance must be touched before any static load method runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stash asset of prefab in Resource folder for reusing until correst
/// </summary>

public class ResourceStation
{
    private static ResourceStation _Instance;
    private const string PATH_RESOURCES = "Resources";
    private static Dictionary<string, GameObject> _GamgeObjects;
    private static Dictionary<string, Object> _Assets;

    /// <summary>
    /// Each construction replaces both static caches with empty ones.
    /// </summary>
    public ResourceStation()
    {
        _GamgeObjects = new Dictionary<string, GameObject>();
        _Assets = new Dictionary<string, Object>();
    }
    public static ResourceStation Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new ResourceStation();
            }
            return _Instance;
        }
    }
    public void Initialize() { }
    /// <summary>
    /// The cache key joins the enum name and file name with "_", while GetRelativePath joins them
    /// with "/" for Resources.Load.
    /// </summary>
    private static string Key(eSourceDirectory dir, string fileName)
    {
        return string.Format("{0}_{1}", dir, fileName);
    }
    private static string GetRelativePath(eSourceDirectory dir, string fileName)
    {
        return string.Format("{0}/{1}", dir, fileName);
    }
    private static GameObject Load(eSourceDirectory dir, string prefabName)
    {
        GameObject prefab = GetPrefab(dir, prefabName);
        return GameObject.Instantiate(prefab);
    }
    private static GameObject Load(eSourceDirectory dir, string prefabName, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = GetPrefab(dir, prefabName);
        return GameObject.Instantiate(prefab, position, rotation);
    }
    private static GameObject GetPrefab(eSourceDirectory dir, string prefabName)
    {
        // Uses the cached prefab when present. On a miss it loads and caches it.
        GameObject prefab = GetFromReference(Key(dir, prefabName));
        if (prefab == null)
            prefab = (GameObject)LoadPrefab(dir, prefabName);
        return prefab;
    }
    private static GameObject GetFromReference(string key)
    {
        if (_GamgeObjects.ContainsKey(key))
            return _GamgeObjects[key];
        return null;
    }
    /// <summary>
    /// Dictionary.Add requires that the key is not yet present; the result is cast with "as", so a
    /// non-GameObject is stored as null.
    /// </summary>
    private static Object LoadPrefab(eSourceDirectory dir, string prefabName)
    {
        Object prefab = Resources.Load(GetRelativePath(dir, prefabName), typeof(GameObject));
        _GamgeObjects.Add(Key(dir, prefabName), prefab as GameObject);
        return prefab;
    }
    /// <summary>
    /// Public prefab entry point. It resolves the prefab like GetPrefab and instantiates it under
    /// parent.
    /// </summary>
    public static GameObject Load(eSourceDirectory dir, string prefabName, Transform parent)
    {
        GameObject prefab = GetFromReference(Key(dir, prefabName));
        if (prefab == null)
            prefab = (GameObject)LoadPrefab(dir, prefabName);
        return GameObject.Instantiate(prefab, parent);
    }
    /// <summary>
    /// Loads a plain asset such as a sprite from "Dir/name", cached under the same key form as the
    /// prefabs; a missing asset is not cached, so a later call tries again.
    /// </summary>
    public static T LoadAsset<T>(eSourceDirectory dir, string name) where T : Object
    {
        Object asset;
        // The key ignores T, so requesting the same directory and name as another type returns the
        // first cached object cast to T.
        if (_Assets.TryGetValue(Key(dir, name), out asset))
            return (T)asset;
        T loaded = Resources.Load<T>(GetRelativePath(dir, name));
        if (loaded != null)
            _Assets[Key(dir, name)] = loaded;
        return loaded;
    }
}
