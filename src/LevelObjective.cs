using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelObjective : MonoBehaviour
{
    void OnDisable()
    {
        // Disabling counts as destroyed, except on scene teardown.
        if (!SceneManager.GetActiveScene().isLoaded)
            return;
        FindObjectOfType<LevelObjectiveManager>().OnObjectiveDestroyed(this);
    }

}
