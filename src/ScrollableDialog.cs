using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScrollableDialog : Dialog
{
    protected void InitMaskSizes(int contentHeight) => throw null;
}
