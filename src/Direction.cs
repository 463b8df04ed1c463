/// <summary>
/// Four sides a door can face, which Room uses to place the neighbouring room.
/// </summary>
public enum Direction
{
    North = 0,
    East = 1,
    South = 2,
    West = 3,
}
