/// <summary>
/// Nine movement states from Idle to Dead; Idle is value 0 and default.
/// </summary>
public enum MovingStates
{
	Idle,
	Moving,
	Setting,
	Falling,
	StartChecking,
	Checking,
	Deleting,
	Resalting,
	Dead
}
