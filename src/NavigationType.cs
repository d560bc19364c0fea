/// <summary>
/// Two navigation modes, Stack and Window, for other code to pick.
/// </summary>
public enum NavigationType
{
    Stack,
    Window
}
