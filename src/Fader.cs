/*
 * Fades every UI Graphic under this object between transparent and opaque over fadeTime seconds,
 * and fires inspector events when each fade starts and ends. FadeOut and FadeIn only set a
 * direction and reset the timer; Update then moves the alpha each frame. When a fade finishes,
 * Update fires the direction's own end event and then the shared one. The graphics are gathered
 * once in Start, so graphics added later are not faded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Fader : MonoBehaviour
{
    [SerializeField] [Min(0.01f)] float fadeTime = 1.5f;

    [Space]
    [SerializeField] UnityEvent onFadeStart;
    [SerializeField] UnityEvent onFadeEnd;

    [Space]
    [SerializeField] UnityEvent onFadeInStart;
    [SerializeField] UnityEvent onFadeInEnd;

    [Space]
    [SerializeField] UnityEvent onFadeOutStart;
    [SerializeField] UnityEvent onFadeOutEnd;

    enum StartFadeState { FadeIn, NoFade }
    [Space]
    [SerializeField] StartFadeState fadeOnStart = StartFadeState.NoFade;

    Graphic[] graphics;
    /// <summary>
    /// FadeOut (1) raises alpha toward 1 and FadeIn (-1) lowers it toward 0, so "in" makes the
    /// graphics transparent.
    /// </summary>
    short fadeState; //0 = done, 1 = outro, -1 = intro
    float timer;

    // Start is called before the first frame update
    void Start()
    {
        graphics = GetComponentsInChildren<Graphic>();
        switch (fadeOnStart)
        {
            case StartFadeState.FadeIn:
                // Starting fully opaque lets the fade-in reveal the scene from fully covered.
                SetGraphicsAlpha(1);
                FadeIn();
                break;
            case StartFadeState.NoFade:
                SetGraphicsAlpha(0);
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (fadeState)
        {
            case 1:
                timer += Time.deltaTime;
                // Alpha is the elapsed fraction: with fadeTime 1.5 and timer 0.75 it is 0.5. The
                // last frame can overshoot past 1, and the exact set below pins the final value.
                SetGraphicsAlpha(timer / fadeTime);
                if (timer >= fadeTime)
                {
                    SetGraphicsAlpha(1);
                    fadeState = 0;
                    onFadeOutEnd.Invoke();
                    onFadeEnd.Invoke();
                }
                break;
            case -1:
                timer += Time.deltaTime;
                SetGraphicsAlpha(1 - timer / fadeTime);
                if (timer >= fadeTime)
                {
                    SetGraphicsAlpha(0);
                    fadeState = 0;
                    onFadeInEnd.Invoke();
                    onFadeEnd.Invoke();
                }
                break;
        }
    }

    private void SetGraphicsAlpha(float alpha)
    {
        foreach (Graphic g in graphics)
        {
            g.color = new Color(g.color.r, g.color.g, g.color.b, alpha);
        }
    }

    public void FadeOut()
    {
        onFadeOutStart.Invoke();
        onFadeStart.Invoke();
        fadeState = 1;
        // Calling this mid-fade restarts the timer, so alpha jumps to the new direction's starting
        // value on the next frame.
        timer = 0;
    }
    public void FadeIn()
    {
        onFadeInStart.Invoke();
        onFadeStart.Invoke();
        fadeState = -1;
        timer = 0;
    }
}
