/*
 * Writes a "MODE: " label into every child text and fires the Animator's Update trigger, but only
 * when the label actually changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class ModeText : MonoBehaviour
{
    private TMP_Text[] texts;
    private Animator anim;
    
    void Awake()
    {
        texts = GetComponentsInChildren<TMP_Text>();
        anim = GetComponent<Animator>();
    }
    
    public void SetMode(string mode)
    {
        // Only the first text is compared, since every text is given the same label.
        if (texts[0].text == "MODE: " + mode) return;
        foreach (var text in texts)
        {
            text.text = "MODE: " + mode;
        }
        
        anim.SetTrigger("Update");
    }
}
