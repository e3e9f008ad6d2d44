using UnityEngine;

public class PositionUpdater : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Writes this transform's position into GameInfo every frame for the trackers to read.
        GameInfo.Instance.setPlayerPos(transform);
    }
}
