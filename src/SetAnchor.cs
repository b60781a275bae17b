using UnityEngine;
using UnityEngine.UI;

public enum AnchorPresets
{
    StretchAll,
    TopCenter,
}

/// <summary>
/// Anchors a UI object to its parent: StretchAll fills the parent, TopCenter pins it to the top middle.
/// The offset becomes the anchored position.
/// </summary>
public static class AnchorExtensions
{
    public static void SetAnchor(this Graphic graphic, AnchorPresets preset)
    {
        graphic.rectTransform.SetAnchor(preset);
    }

    public static void SetAnchor(this RectTransform rect, AnchorPresets preset, int offsetX = 0, int offsetY = 0)
    {
        switch (preset)
        {
            case AnchorPresets.StretchAll:
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                break;
            case AnchorPresets.TopCenter:
                rect.anchorMin = new Vector2(0.5f, 1);
                rect.anchorMax = new Vector2(0.5f, 1);
                break;
        }
        rect.anchoredPosition = new Vector2(offsetX, offsetY);
    }
}
