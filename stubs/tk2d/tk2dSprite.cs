// Stand-in for 2D Toolkit's sprites: tk2dSprite and tk2dSlicedSprite keep their sprite name, colour, scale and size.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    [SerializeField] private string _spriteName = "";
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private Vector3 _scale = Vector3.one;

    public string spriteName { get { return _spriteName; } }

    public void SetSprite(string name)
    {
        _spriteName = name;
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    // As in tk2d, flipping mirrors the sprite's scale on x.
    public bool FlipX
    {
        get { return _scale.x < 0; }
        set { _scale = new Vector3(value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x), _scale.y, _scale.z); }
    }
}

public class tk2dSlicedSprite : MonoBehaviour
{
    [SerializeField] private string _spriteName = "";
    [SerializeField] private Vector2 _dimensions;

    public string spriteName { get { return _spriteName; } }

    public void SetSprite(string name)
    {
        _spriteName = name;
    }

    public Vector2 dimensions
    {
        get { return _dimensions; }
        set { _dimensions = value; }
    }
}
