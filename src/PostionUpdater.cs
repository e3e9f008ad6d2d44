using UnityEngine;

/// <summary>
/// Every frame this updates the Game info with the player's position. 
/// </summary>
public class PostionUpdater : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Behaves the same as PositionUpdater.
        GameInfo.Instance.setPlayerPos(GetComponent<Transform>());
    }
}
