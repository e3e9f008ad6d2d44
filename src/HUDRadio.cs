/*
 * Types a RadioMessage into a text box while the Animator's IsOpen flag is set; that flag is both
 * the open animation state and the run flag. Each elapsed charPrintTime calls the message's Next,
 * which reports back through the callbacks registered in ShowRadio. OnDone closes the box and
 * fires the caller's event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class HUDRadio : MonoBehaviour
{
    Animator anim;
    [SerializeField] float charPrintTime = 0.01f;   //0.05 normally
    [SerializeField] TMP_Text text;

    float charTimer;
    int charIndex;
    RadioMessage curMessage;
    bool clearQueued;
    UnityEvent onFinished;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.SetBool("IsOpen", false);
        text.text = "";
    }

    public void ShowRadio(RadioMessage message, UnityEvent onFinished)
    {
        anim.SetBool("IsOpen", true);
        curMessage = message;
        curMessage.SetCallbacks(OnWait, OnPrint, OnClear, OnDone);
        this.onFinished = onFinished;
        charTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (anim.GetBool("IsOpen"))
        {
            UpdateText();
        }
    }

    void UpdateText()
    {
        charTimer += Time.deltaTime;

        // Catches up several ticks in one frame: a deltaTime of 0.033 at 0.01 per character gives
        // three. Checking IsOpen stops further ticks once OnDone closes the box.
        while (charTimer > charPrintTime && anim.GetBool("IsOpen"))
        {
            if (clearQueued)
            {
                text.text = "";
                clearQueued = false;
            }
            charTimer -= charPrintTime;

            curMessage.Next();

            charIndex++;
        }
    }

    void OnWait(float time)
    {
        // Pushing the timer negative delays the following ticks by time seconds.
        charTimer -= time;
    }
    void OnPrint(string s)
    {
        text.text += s;
    }
    void OnClear()
    {
        clearQueued = true;
    }
    void OnDone()
    {
        anim.SetBool("IsOpen", false);
        onFinished.Invoke();
    }
}
