using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used for player death. It enables the script(s) the player needs in the new scene. 
/// </summary>
public class OnDestoryEnable : MonoBehaviour
{
    [SerializeField]
    private List<MonoBehaviour> toBeEnabled = new List<MonoBehaviour>();

    [SerializeField]
    private List<GameObject> objectToBeEnabled = new List<GameObject>();

    /// <summary>
    /// Any disable, including scene unload, enables the listed scripts and objects; null entries
    /// would throw.
    /// </summary>
    private void OnDisable()
    {
        if (toBeEnabled != null)
        {
            foreach (MonoBehaviour mono in toBeEnabled)
            {
                mono.enabled = true;
            }
        }

        if (objectToBeEnabled != null)
        {
            foreach (GameObject obj in objectToBeEnabled)
            {
                obj.SetActive(true);
            }
        }
    }

}
