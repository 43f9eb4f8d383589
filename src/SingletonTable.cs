/*
 * Lazily creates one table per subclass T. Its constructor loads a JSON text asset from Resources
 * and deserializes it into a dictionary mapping string IDs to struct rows of type T1.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class SingletonTable<T, T1> where T : SingletonTable<T, T1>, new() where T1 : struct
{
    protected static T instance;

    protected Dictionary<string, T1> TableData = new Dictionary<string, T1>();

    public List<string> ListID = new List<string>();

    public SingletonTable()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(Path);
        // A missing asset leaves the table and ListID empty.
        if (textAsset != null)
        {
            TableData = JsonConvert.DeserializeObject<Dictionary<string, T1>>(textAsset.text);
            foreach (KeyValuePair<string, T1> entry in TableData)
            {
                // IDs are collected in the order the dictionary enumerates them.
                ListID.Add(entry.Key);
            }
        }
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// typeof(T) formats as the type's full name, so a namespaced type would resolve to a path that
    /// includes the namespace.
    /// </summary>
    private string Path => string.Format("Table/{0}", typeof(T));
}
