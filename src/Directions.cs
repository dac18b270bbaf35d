/// <summary>
/// Four directions ordered Left, Right, Up, Down, so their numbers differ from Direction's.
/// </summary>
public enum Directions
{
	Left,
	Right,
	Up,
	Down,
	
}
