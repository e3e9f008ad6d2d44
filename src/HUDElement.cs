using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Groups the graphics that belong to this element apart from those owned by nested HUDElements, so
/// colour changes can skip children.
/// </summary>
public class HUDElement : MonoBehaviour
{
    HUDElement[] children;
    Graphic[] graphics;
    Image mainImage;

    public HUD ParentHUD { get; private set; }

    public int ChildCount { get { return children.Length; } }

    public HUDElement GetChild(int index)
    {
        if (index >= children.Length) { throw new System.IndexOutOfRangeException(); }
        return children[index];
    }

    protected virtual void Start()
    {
        //assign HUD parent
        ParentHUD = GetComponentInParent<HUD>();

        //get all HUDElement children
        List<HUDElement> children = new List<HUDElement>();
        for (int i = 0; i < transform.childCount; i++)
        {
            // Only direct children are scanned; a HUDElement deeper under a plain object is not
            // registered as a child and its graphics are counted as this element's own.
            var child = transform.GetChild(i).GetComponent<HUDElement>();
            if (child != null)
            {
                children.Add(child);
            }
        }

        this.children = children.ToArray();


        List<Graphic> graphics = new List<Graphic>();

        //get children graphics
        Graphic[][] childrenGraphics = new Graphic[this.children.Length][];
        for (int i = 0; i < this.children.Length; i++)
        {
            childrenGraphics[i] = this.children[i].GetComponentsInChildren<Graphic>();
        }

        //add all graphics that haven't already been added as graphics
        foreach (Graphic g in GetComponentsInChildren<Graphic>())
        {
            bool alreadyAdded = false;

            //search child graphics for g
            for (int i = 0; i < childrenGraphics.Length; i++)
            {
                for (int j = 0; j < childrenGraphics[i].Length; j++)
                {
                    // Graphics under a child HUDElement are left to that child so each Graphic
                    // belongs to exactly one element.
                    if (childrenGraphics[i][j] == g)
                    {
                        alreadyAdded = true;
                        break;
                    }
                }
                if (alreadyAdded)
                {
                    break;
                }
            }

            if (!alreadyAdded)
            {
                graphics.Add(g);
            }
        }

        this.graphics = graphics.ToArray();

        mainImage = GetComponentInChildren<Image>();
        // No Image below, or one found first on a deeper object, means this element has no main
        // image.
        if (mainImage != null && mainImage.gameObject.GetComponent<HUDElement>() != this)
        {
            mainImage = null;   //this way, mainImage can be null to see if the HUDElement doesn't have a main image (unlike simply checking the GetComponent)
        }
    }

    public void SetColor(Color color, bool includeChildren = true)
    {
        //set own graphics's color
        foreach (Graphic g in graphics)
        {
            g.color = color;
        }

        //set children color
        if (includeChildren)
        {
            foreach (HUDElement child in children)
            {
                child.SetColor(color);
            }
        }
    }

    public Color GetColor()
    {
        // Throws when the element owns no graphics of its own.
        return graphics[0].color;
    }

    /// <summary>
    /// Attempts to set the sprite on the image.
    /// If there's no image, it does nothing
    /// </summary>
    public void SetSprite(Sprite sprite)
    {
        if (mainImage != null)
        {
            mainImage.sprite = sprite;
        }
    }
}
