/*
 * Shows an objective string in the assigned text and fires the Animator's NewObjective trigger on
 * every call, even when the text is unchanged.
 */
using TMPro;
using UnityEngine;
public class ObjectiveDisplay : MonoBehaviour
{
    [SerializeField] private TMP_Text text;
    
    private Animator anim;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }
    
    public void SetObjective(string objective) 
    { 
        text.text = objective;
        anim.SetTrigger("NewObjective");
    }
}
