using UnityEngine;

/// <summary>
/// Converts a world point to a canvas position.
/// </summary>
public static class UIPosition
{
    /// <summary>
    /// The anchoredPosition, in a canvas of canvas.sizeDelta centered on its middle, that lies over
    /// worldPos as Camera.main sees it.
    /// </summary>
    public static Vector2 WorldToUI(RectTransform canvas, Vector3 worldPos)
    {
        Vector3 viewport = Camera.main.WorldToViewportPoint(worldPos);
        return new Vector2((viewport.x - 0.5f) * canvas.sizeDelta.x, (viewport.y - 0.5f) * canvas.sizeDelta.y);
    }
}
