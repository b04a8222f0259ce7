using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The connect prompt, shown when a Facebook login did not go through; its button tries again.
/// </summary>
public class FacebookDialog : Dialog
{
    public void OnConnectPressed()
    {
        ResultState = Result.Close;
        SocialWrapper.Login(SocialWrapper.ConnectLocation.Menu);
    }
}
