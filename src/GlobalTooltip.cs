using Creatures;
using UnityEngine;

/// <summary>
/// App-wide singleton holding the one tooltip, opened at the last touch. Buttons open it through
/// an EventDelegate on TooltipOpen (or OpenTooltipGrownUp) whose first parameter is the text.
/// </summary>
public class GlobalTooltip : MonoSingleton<GlobalTooltip>
{
    /// <summary>
    /// Where the tooltip stands; Tooltip.SetPivot moves it.
    /// </summary>
    public Transform _transform;

    private Tooltip _tooltip;

    public void Awake()
    {
        _transform = transform;
        if (null != FindObjectOfType<UIRoot>())
        {
            _transform.parent = FindObjectOfType<UIRoot>().transform;
        }

        GameObject tooltipObject = new GameObject("Tooltip");
        tooltipObject.transform.SetParent(_transform, false);
        _tooltip = tooltipObject.AddComponent<Tooltip>();
        tooltipObject.SetActive(false);
    }

    public static void OpenTooltip(string text, ToolTipAlign align)
    {
        instance._tooltip.OpenTooltip(text, align, Input.mousePosition);
    }

    public void TooltipOpen(string text)
    {
        OpenTooltip(text, ToolTipAlign.Right);
    }

    /// <summary>
    /// The growth-type note of a creature, which grows to the left of the touch.
    /// </summary>
    public void OpenTooltipGrownUp(string text)
    {
        OpenTooltip(text, ToolTipAlign.Left);
    }
}
