/*
 * Data-only component holding two identifier strings, an int type and a reserved string, with no
 * behaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RequestData : MonoBehaviour
{
    public enum RequestType { INVITE = 1 }
    public string PlayerUID;
    public string FriendUID;
    public int Type;
    public string Reserved;
}
