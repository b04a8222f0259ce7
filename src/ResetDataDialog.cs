using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResetDataDialog : Dialog
{
    public bool isOldVersion() => throw null;
    public void Init() => throw null;
    public void resetData() => throw null;
}
