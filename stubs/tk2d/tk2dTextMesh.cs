// Stand-in for 2D Toolkit's text mesh: keeps its text and style and estimates the text's size.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    // Estimated size of one character of the game's fonts at scale 1.
    public const float CHAR_WIDTH = 20f;
    public const float LINE_HEIGHT = 40f;

    [SerializeField] private string _text = "";
    [SerializeField] private int _maxChars = 16;
    [SerializeField] private TextAnchor _anchor = TextAnchor.LowerLeft;
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;
    [SerializeField] private bool _formatting;

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public int maxChars
    {
        get { return _maxChars; }
        set { _maxChars = value; }
    }

    public TextAnchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public bool formatting { get { return _formatting; } }

    /// <summary>
    /// The longest line's characters times the character width, and the lines times the line
    /// height, both scaled; centred on the text's position.
    /// </summary>
    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        return TextSize.Estimate(str, CHAR_WIDTH * _scale.x, LINE_HEIGHT * _scale.y);
    }
}

// The size estimate shared by the text stand-ins (tk2dTextMesh, EasyFontTextMesh).
static class TextSize
{
    public static Bounds Estimate(string str, float charWidth, float lineHeight)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
        {
            longest = Mathf.Max(longest, line.Length);
        }
        return new Bounds(Vector3.zero, new Vector3(longest * charWidth, lines.Length * lineHeight, 0f));
    }
}
