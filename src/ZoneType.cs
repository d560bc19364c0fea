/// <summary>
/// Zone kinds Jump and Boost; the level's jump zone uses Jump.
/// </summary>
public enum ZoneType
{
    Jump,
    Boost
}
