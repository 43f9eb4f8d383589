/*
 * Finds the scene component of type T on the first read of Instance and caches it, creating one if
 * none exists.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, which triggers a fresh
            // lookup.
            if (instance == null)
            {
                instance = (T)Object.FindObjectOfType(typeof(T));
                // With several T in the scene, the first one found is cached and returned.
                if (Object.FindObjectsOfType(typeof(T)).Length > 1)
                {
                    return instance;
                }
                if (instance == null)
                {
                    // When none exists, a new GameObject named after the type is created to hold
                    // the component.
                    GameObject obj = new GameObject(typeof(T).ToString());
                    instance = obj.AddComponent<T>();
                }
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }
}
