using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static configuration.
/// </summary>
public static class GlobalVariables
{
    /// <summary>
    /// A placeholder: the real publisher id is not part of the project.
    /// </summary>
    public static string HeyzapPublisherID
    {
        get { return "PUBLISHER_ID_PLACEHOLDER"; }
    }
}
