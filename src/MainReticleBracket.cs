using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of four brackets; flip rotates its two arms by up to 90 degrees and pulls it inward.
/// </summary>
public class MainReticleBracket : MonoBehaviour
{
    enum BracketPos { Right, Left, Top, Bottom }
    [SerializeField] BracketPos position;
    [SerializeField] RectTransform bracket0, bracket90;
    [SerializeField] float maxOffsetFromFlip;

    RectTransform rt;
    float offsetFromFlip;

    private void OnValidate()
    {
        // Keeps the RectTransform cached in the editor, where Awake may not have run.
        Awake();
    }

    // Start is called before the first frame update
    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Sets the rotation of the bracket. Should be between 0 and 1
    /// </summary>
    public void SetFlipLevel(float t)
    {
        bracket0.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(0, -90, t));
        bracket90.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(90, 180, t));


        //offset the position by the flip
        offsetFromFlip = t * maxOffsetFromFlip;
    }

    /// <summary>
    /// Sets the distance the bracket is from its original position, from 0 - max
    /// </summary>
    public void SetDist(float max, float t)
    {
        if (rt == null) { Awake(); }

        switch (position)
        {
            case BracketPos.Right:
                // Moves outward along its own axis, e.g. t 0.5, max 40 and offset 4 gives 16.
                rt.anchoredPosition = new Vector2(t * max - offsetFromFlip, 0);
                break;
            case BracketPos.Left:
                rt.anchoredPosition = new Vector2(-t * max + offsetFromFlip, 0);
                break;
            case BracketPos.Top:
                rt.anchoredPosition = new Vector2(0, t * max - offsetFromFlip);
                break;
            case BracketPos.Bottom:
                rt.anchoredPosition = new Vector2(0, -t * max + offsetFromFlip);
                break;
        }
    }
}
