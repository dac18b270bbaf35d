/// <summary>
/// Horizontal and Vertical, each with a Wrong counterpart, numbered 0 to 3.
/// </summary>
public enum WordDirection
{
	Horizontal,
	Vertical,
	WrongHorizontal,
	WrongVertical

}
