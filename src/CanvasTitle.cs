/*
 * Title screen; it only supplies the name used to navigate to it.
 */
using UnityEngine;

public class CanvasTitle : CanvasBase
{
    public static readonly string Tag = "CanvasTitle";
}
