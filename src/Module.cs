/*
 * Base for sequence entries, letting them be deleted and reordered by dragging through the
 * DragList found on a parent in Awake. Beginning a drag records this object as the dragged one.
 * While the drag lasts, the pointer entering another entry moves the dragged one to that entry's
 * sibling index. Ending the drag clears the record only if it still points here. Subclasses
 * override whichever configure overload they use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Module : MonoBehaviour, IPointerEnterHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    DragList container;

    public void closeModule()
    {
        Destroy(gameObject);
    }

    void Awake()
    {
        container = GetComponentInParent<DragList>();
    }

    public virtual void configure(string command)
    {
    }

    public virtual void configure(float a, float b, float c)
    {

    }





    public void OnBeginDrag(PointerEventData eventData)
    {
        container.draggedObject = this.gameObject;
    }

    /// <summary>
    /// Left empty, but the drag handler interface is needed for Unity to send the begin and end
    /// drag events.
    /// </summary>
    public void OnDrag(PointerEventData data)
    {
        
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (container.draggedObject == this.gameObject)
        {
            container.draggedObject = null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GameObject dragged = container.draggedObject;
        if (dragged != null)
        {
            if (dragged != this.gameObject)
            {
                // Sibling order is the order SequenceManager writes entries, so this reorders the
                // plan.
                dragged.transform.SetSiblingIndex(transform.GetSiblingIndex());
            }
        }
        
    }
}
