/*
 * Promo button whose click opens the Android market details URI built from IdAndroid.
 */
using System;
using UnityEngine;

public class PromoButton : MonoBehaviour
{
    public String IdWin81;
    public String IdWP81;
    public String IdUWP;
    public String IdAndroid;
    public String IdIOS;
    public String IdDefault;

    // HANDLERS

    public void OnClick()
    {
        Application.OpenURL("market://details?id=" + IdAndroid);
    }
}
