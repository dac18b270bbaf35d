/// <summary>
/// Four game actions; Idle is value 0 and the default.
/// </summary>
public enum GameActions {
	Idle,
	Move,
	Select,
	Confirm
}
