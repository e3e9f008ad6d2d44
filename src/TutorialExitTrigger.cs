/*
 * Loads the named scene through a SceneLoader on this object when something on layer 6 enters its
 * trigger. Without a loader, nothing happens.
 */
using UnityEngine;

public class TutorialExitTrigger : MonoBehaviour
{
    [SerializeField]
    private string sceneNameToLoad = "";

    private const int JET_LAYER = 6;

    private SceneLoader loader;

    void Start()
    {
        loader = GetComponent<SceneLoader>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == JET_LAYER && loader != null)
        {
            loader.SingleLoadScene(sceneNameToLoad);
        }
    }
}
