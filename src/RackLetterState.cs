/// <summary>
/// Two letter states; InRack is value 0 and the default.
/// </summary>
public enum RackLetterState
{
	InRack,
	InTable
}
