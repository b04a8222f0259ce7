using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- Facebook SDK ----
public static class FB
{
    public static bool IsLoggedIn => throw null;
}
