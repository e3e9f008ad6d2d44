using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Objects are considered free when inactive, so users return one by deactivating it.
/// </summary>
public class Pooler : MonoBehaviour
{
    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private int initialPoolSize = 10;

    /// <summary>
    /// maxPoolSize is never checked.
    /// </summary>
    [SerializeField]
    [Tooltip("The max number of objects in the pool. Set to 0 for no max.")]
    [Min(0)]
    private int maxPoolSize;

    [SerializeField]
    private bool canExpand = true;

    [SerializeField]
    private int expandAmount = 1;

    private List<GameObject> pool;
    

    void Awake()
    {
        pool = new List<GameObject>();
        for (int i = 0; i < initialPoolSize; ++i) AddObject();
    }


    public GameObject Get()
    {
        GameObject retVal = null;
        //iterate through the list to find an inactive object 
        foreach(GameObject obj in pool)
        {
            // Pooled objects destroyed elsewhere stay in the list, get logged and are skipped.
            if(obj == null)
            {
                Debug.Log("Null obj found in pooler " + gameObject.name);
            }
            else if (!obj.activeInHierarchy)
            {
                retVal = obj;
                break;
            }
        }
        //if no inactive objects were found, then add more to the list
        if(retVal == null && canExpand)
        {
            for (int i = 0; i < expandAmount; ++i) AddObject();
            // The newest added object is returned, and the others stay inactive for later calls.
            retVal = pool[pool.Count - 1];
        }
        //activate the return value 
        if (retVal != null) retVal.SetActive(true);
        // Returns null when every object is in use and canExpand is false.
        return retVal;
    }

    //adds a new object to the pool 
    private void AddObject()
    {
        GameObject newObj = Instantiate(prefab);
        pool.Add(newObj);
        newObj.SetActive(false);
    }
}
