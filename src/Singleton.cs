/*
 * Gives each subclass one shared instance. Instance finds one in the scene or creates a GameObject
 * named after the type in upper case. Awake keeps the first instance across scene loads and
 * destroys the whole GameObject of any later duplicate.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Component
{
    private static T instance;
    public static T Instance {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject singleton = new GameObject();
                    singleton.name = typeof(T).Name.ToUpper();
                    instance = singleton.AddComponent<T>();
                }
            }

            return instance;
        }
    }
    protected virtual void Awake()
    {
        // The Instance getter may have found this object before its Awake ran.
        if (instance == null || instance == this) 
        {
            instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }
}
