/// <summary>
/// Swipe directions, with None first so that it is the default value.
/// </summary>
public enum SwipeDir
{
    None,
    Left,
    Up,
    Right,
    Down
}
