/*
 * Graphic raycaster whose sort priority is the sortingOrder of its own Canvas.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable
public class UIRaycaster : GraphicRaycaster
{
    public override int sortOrderPriority
    {
        get
        {
            Canvas canvas = GetComponent<Canvas>();
            return canvas.sortingOrder;
        }
    }
}
