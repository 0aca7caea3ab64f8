/// <summary>
/// Directions in which the background camera can scroll.
/// </summary>
public enum ScrollDirection
{
    LeftToRight,
    RightToLeft,
    DownToUp,
    UpToDown
}
