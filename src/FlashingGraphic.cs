using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ping-pongs between color1 and color2 every flashTime seconds and eases to hiddenColor when
/// stopped.
/// </summary>
public class FlashingGraphic : MonoBehaviour
{
    [SerializeField] Color color1;
    [SerializeField] Color color2;
    [SerializeField] Color hiddenColor;
    [SerializeField] float flashTime;
    [SerializeField] AnimationCurve transitionCurve;
    [SerializeField] bool playOnAwake;
    [SerializeField] FadeType fade;
    [SerializeField] bool affectChildren;

    float timer;
    bool color1IsStart;
    Color transitionToHiddenStartColor;
    bool playing;
    bool firstPlayCycle;	//makes sure if fading in, starts at hidden color

    Graphic[] graphics;

    // Start is called before the first frame update
    void Start()
    {
        //get graphics
        if (affectChildren)
        {
            graphics = GetComponentsInChildren<Graphic>();
        }
        else
        {
            // Without affectChildren this GameObject must hold a Graphic itself, or
            // SetGraphicColor hits a null entry.
            graphics = new Graphic[1] { GetComponent<Graphic>() };
        }

        //set graphics to the beginning
        SetGraphicColor(color1);
        color1IsStart = true;
        timer = 0;

        //play or stop based on playOnAwake
        playing = playOnAwake;
        if (!playing)
        {
            SetGraphicColor(hiddenColor);
            transitionToHiddenStartColor = hiddenColor;
        }
    }

    private void SetGraphicColor(Color c)
    {
        //sets color for all graphics
        foreach (Graphic g in graphics)
        {
            g.color = c;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The timer runs while stopped too, so the ease toward hiddenColor finishes after one
        // flashTime and then holds there.
        timer += Time.deltaTime;

        if (playing)
        {
            // The leftover past flashTime is dropped rather than carried over, so each half cycle
            // lasts at least flashTime.
            if (timer > flashTime)
            {
                timer = 0;
                color1IsStart = !color1IsStart;
                if (firstPlayCycle) //stops making it start at hiddenColor if firstPlayCycle
                {
                    firstPlayCycle = false;
                }
            }

            Color newColor;

            if (color1IsStart) //figures out where it should interpolate from
            {
                // On the first half cycle a fade-in starts from hiddenColor instead of color1;
                // after the first swap it uses color1 as usual.
                newColor = Color.Lerp(firstPlayCycle ? hiddenColor : color1, color2, transitionCurve.Evaluate(timer / flashTime));
            }
            else
            {
                newColor = Color.Lerp(color2, color1, transitionCurve.Evaluate(timer / flashTime));
            }
            SetGraphicColor(newColor);
        }
        else //interpolates to hidden color
        {
            SetGraphicColor(Color.Lerp(transitionToHiddenStartColor, hiddenColor, transitionCurve.Evaluate(timer / flashTime)));
        }
    }

    /// <summary>
    /// Starts flashing
    /// </summary>
    public void Play()
    {
        // Repeat calls while playing are ignored, which lets callers invoke this every frame
        // without restarting the flash.
        if (playing)
        {
            return;
        }

        //get ready to go back and forth between colors
        color1IsStart = true;
        timer = 0;
        playing = true;

        //check if fading in or out
        if (fade == FadeType.Both || fade == FadeType.In)
        {
            firstPlayCycle = true;
            SetGraphicColor(hiddenColor);
        }
        else
        {
            firstPlayCycle = false;
            SetGraphicColor(color1);
        }
    }

    /// <summary>
    /// Stops flashing
    /// </summary>
    public void Stop()
    {
        if (!playing)
        {
            return;
        }

        playing = false;
        // The ease to hiddenColor starts at the beginning of the curve.
        timer = 0;
        //check if fading in or out
        if (fade == FadeType.Both || fade == FadeType.Out)
        {
            // Fading out eases from whatever colour is currently shown; otherwise the graphics
            // snap straight to hiddenColor.
            transitionToHiddenStartColor = graphics[0].color;
        }
        else
        {
            transitionToHiddenStartColor = hiddenColor;
        }
    }
}
