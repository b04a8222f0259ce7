using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptFeature : MonoBehaviour
{
    public void InitPosition(Vector3 position, float speed, LevelController.EnviromentType enviroment) => throw null;
    public void Pause() => throw null;
    public void Resume() => throw null;
}
