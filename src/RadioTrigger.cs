using UnityEngine;
using UnityEngine.Events;

public class RadioTrigger : MonoBehaviour
{
    [SerializeField]
    private RadioMessage message;

    [SerializeField]
    private UnityEvent onMessageFinished; 
    
    /// <summary>
    /// Radio triggers are disabled once the towers are cleared.
    /// </summary>
    void Start()
    {
        if (GameInfo.Instance.hasClearedTowers)
        {
            gameObject.SetActive(false);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            FindObjectOfType<HUDRadio>().ShowRadio(message, onMessageFinished);
            // The collider is disabled after the player's contact, so the trigger fires only once.
            GetComponent<Collider>().enabled = false;
        }
    }
}
