/*
 * Scene helpers for UI buttons. A full load first clears the cleared-towers flag and restores
 * normal time. An additive load changes neither, and quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    public void SingleLoadScene(string name)
    {
        GameInfo.Instance.hasClearedTowers = false;
        // Restored before loading so a scene left while paused does not start frozen.
        Time.timeScale = 1f;
        SceneManager.LoadScene(name);
    }

    public void AdditiveLoadScene(string name)
    {
        SceneManager.LoadScene(name, LoadSceneMode.Additive);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
