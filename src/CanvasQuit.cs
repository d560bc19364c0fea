/*
 * Quit confirmation screen whose Yes button closes the application.
 */
using UnityEngine;

public class CanvasQuit : CanvasBase
{
    public static readonly string Tag = "CanvasQuit";

    // HANDLERS

    public void OnYesClick()
    {
        Application.Quit();
    }
}
