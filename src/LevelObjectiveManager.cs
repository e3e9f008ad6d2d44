/*
 * Treats each child of this object as a level objective and counts them down as they are disabled.
 * When the last one goes, it marks the towers cleared, plays a radio message and shows the boss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class LevelObjectiveManager : MonoBehaviour
{
    [SerializeField]
    private GameObject boss;

    [SerializeField]
    private HUDRadio radio;

    [SerializeField]
    private RadioMessage allObjectivesDestroyedMessage;

    [SerializeField]
    private UnityEvent onMessageFinished;
    
    private List<LevelObjective> objectives;

    private void Start()
    {
        objectives = new List<LevelObjective>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Adding the component at run time makes each child report its own disabling back
            // through OnObjectiveDestroyed, so the list must be filled before any child is
            // disabled.
            objectives.Add(transform.GetChild(i).gameObject.AddComponent<LevelObjective>());
        }

        // GameInfo persists across scene loads, so this flag survives a reload.
        if (GameInfo.Instance.hasClearedTowers)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(false);                
            }
            boss.SetActive(true);
        }
    }

    public void OnObjectiveDestroyed(LevelObjective objective)
    {
        objectives.Remove(objective);

        // After a reload with the towers already cleared, Start hides them and shows the boss
        // without the message.
        if (objectives.Count == 0 && !GameInfo.Instance.hasClearedTowers)
        {
            GameInfo.Instance.hasClearedTowers = true;
            radio.ShowRadio(allObjectivesDestroyedMessage, onMessageFinished);
            boss.SetActive(true);
        }
    }

}
