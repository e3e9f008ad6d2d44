using UnityEngine;
using UnityEngine.UI;

public class Reticle : HUDElement
{
    protected RectTransform rectTransform;
    protected Camera cam;
    private RectTransform canvas;
    private Vector2 canvasPosOffset;

    protected override void Start()
    {
        base.Start();
        rectTransform = GetComponent<RectTransform>();
        // Uses the first Canvas FindObjectOfType returns; the marker assumes that canvas is the
        // one it is drawn on.
        canvas = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        // Half the canvas size, so positions become relative to the canvas centre: on a 1920x1080
        // canvas the offset is (960, 540).
        canvasPosOffset = new Vector2(canvas.sizeDelta.x / 2, canvas.sizeDelta.y / 2);
        cam = Camera.main;
    }

    protected Vector2 GetCanvasPosition(Vector3 point)
    {
        var viewPos = cam.WorldToViewportPoint(point);
        // A point behind the camera projects mirrored, so it is snapped to the opposite viewport
        // corner, the one nearest the point, to pin the marker to an edge instead.
        if (viewPos.z <= 0)
        {
            viewPos.z = 0;
            viewPos.x = viewPos.x < 0.5f ? 1 : 0;
            viewPos.y = viewPos.y < 0.5f ? 1 : 0;
        }
        // Viewport (0.75, 0.5) on a 1920x1080 canvas gives (1440, 540) minus (960, 540) = (480,
        // 0).
        return new Vector2((viewPos.x * canvas.sizeDelta.x), (viewPos.y * canvas.sizeDelta.y)) - canvasPosOffset;
    }
}
