using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class GlobalVariables
{
    public static string HeyzapPublisherID => throw null;
}
