// Stand-in for the EasyFont text mesh: keeps its text, size, colours and anchor and estimates the text's size.
using UnityEngine;

// Draws through the object's MeshRenderer, as the real component does.
[RequireComponent(typeof(MeshRenderer))]
public class EasyFontTextMesh : MonoBehaviour
{
    public enum TEXT_ANCHOR { UpperLeft, UpperRight, UpperCenter, MiddleLeft, MiddleRight, MiddleCenter, LowerLeft, LowerRight, LowerCenter }

    // Estimated width of one character as a share of the font size; a line is one size high.
    public const float CHAR_WIDTH_RATIO = 0.5f;

    [SerializeField] private string text = "";
    [SerializeField] private float size = 32f;
    [SerializeField] private Color fontColor = Color.white;
    [SerializeField] private Color shadowColor = Color.white;
    [SerializeField] private TEXT_ANCHOR textAnchor = TEXT_ANCHOR.UpperLeft;

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public float Size
    {
        get { return size; }
        set { size = value; }
    }

    // Replaces only the alpha of the font colour.
    public float FontColorAlpha
    {
        set { fontColor = new Color(fontColor.r, fontColor.g, fontColor.b, value); }
    }

    public TEXT_ANCHOR Textanchor
    {
        get { return textAnchor; }
        set { textAnchor = value; }
    }

    public void SetColor(Color color)
    {
        fontColor = color;
    }

    public void SetShadowColor(Color color)
    {
        shadowColor = color;
    }

    public Bounds GetEstimatedMeshBoundsForString(string text)
    {
        return TextSize.Estimate(text, size * CHAR_WIDTH_RATIO, size);
    }
}
