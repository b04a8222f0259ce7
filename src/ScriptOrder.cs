using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScriptOrder : MonoBehaviour
{
    public enum Type { Margherita, LaNapoletana, Funghi, AlVerde, HotHawaii, Mexicana, Pepperoni, Vegetariana, Broccoli, Onioni, TonnoECipolle, Mockba, RedHeat }
    public bool isCompleted => throw null;
}
