/// <summary>
/// Two lift control modes, BackAndForth and Loop, for other code to choose.
/// </summary>
public enum LiftControlType
{
    BackAndForth,
    Loop
}
