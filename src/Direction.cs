/// <summary>
/// Four directions in clockwise order Up, Right, Down, Left, numbered 0 to 3.
/// </summary>
public enum Direction
{
	Up,
	Right,
	Down,
	Left
}
