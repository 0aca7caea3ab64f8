/*
 * Keeps the rocket's direction line hidden except while the pointer is over this UI element, using
 * the LineRenderer found under the scene's Rocket at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DirectionRenderer : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    [SerializeField]
    private LineRenderer directionLine;

    private void Start()
    {
        directionLine = FindObjectOfType<Rocket>().GetComponentInChildren<LineRenderer>();
        directionLine.enabled = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        directionLine.enabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        directionLine.enabled = false;
    }

    private void Update()
    {
    }
}
