// Stand-in for 2D Toolkit's UI: clickable items, toggles, scrollable areas, masks and tween items.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    public event Action<tk2dUIItem> OnClickUIItem;

    /// <summary>
    /// A tap on the item: raises OnClickUIItem, then sends the click message, with the item as its
    /// argument, to the target.
    /// </summary>
    public void SimulateClick()
    {
        if (OnClickUIItem != null)
        {
            OnClickUIItem(this);
        }
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
        {
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
        }
    }
}

// The toggles' shared part: a click on the object's tk2dUIItem flips IsOn and sends the toggle
// message, with the toggle as its argument, to the target.
public abstract class tk2dUIBaseItemControl : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = "";

    [SerializeField] private bool isOn;

    public bool IsOn
    {
        get { return isOn; }
        set { isOn = value; }
    }

    // Protected, so the engine finds it on the derived toggles.
    protected void Awake()
    {
        tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
        if (uiItem == null)
        {
            uiItem = gameObject.AddComponent<tk2dUIItem>();
        }
        uiItem.OnClickUIItem += OnClick;
    }

    private void OnClick(tk2dUIItem item)
    {
        isOn = !isOn;
        if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
        {
            sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this);
        }
    }
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl { }

public class tk2dUIToggleControl : tk2dUIBaseItemControl { }

public class tk2dUIScrollableArea : MonoBehaviour
{
    [SerializeField] private float contentLength;
    [SerializeField] private float visibleAreaLength;
    [SerializeField] private float value;

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }

    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set { visibleAreaLength = value; }
    }

    // Scroll position, 0 (top) to 1 (bottom).
    public float Value
    {
        get { return value; }
        set { this.value = value; }
    }

    public void SetScrollPercentWithoutEvent(float percent)
    {
        value = percent;
    }
}

public class tk2dUIMask : MonoBehaviour { }

public class tk2dUITweenItem : MonoBehaviour { }
