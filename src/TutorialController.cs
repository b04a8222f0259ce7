using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class TutorialController
{
    public static List<Tutorial> tutorialGame => throw null;
}
