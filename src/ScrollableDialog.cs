using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog with a scrolling list. The mask is scaled to the visible part of the list, so a list
/// shorter than the visible height masks only its own rows.
/// </summary>
public class ScrollableDialog : Dialog
{
    #region Inspector
    [SerializeField]
    private tk2dUIMask listMask;

    [SerializeField]
    private float visibleHeight = 420;
    #endregion Inspector

    protected void InitMaskSizes(int contentHeight)
    {
        float visible = contentHeight < visibleHeight ? contentHeight : visibleHeight;
        Vector3 scale = listMask.transform.localScale;
        listMask.transform.localScale = new Vector3(scale.x, visible / visibleHeight, scale.z);
    }
}
