using UnityEngine;

public class LevelObjective : MonoBehaviour
{
    void OnDisable()
    {
        // Disabling for any reason, including scene teardown, counts as destroyed.
        FindObjectOfType<LevelObjectiveManager>().OnObjectiveDestroyed(this);
    }

}
