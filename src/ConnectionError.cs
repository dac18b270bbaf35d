/// <summary>
/// Three connection outcomes; None is last, so a default-initialized ConnectionError is
/// NoConnection.
/// </summary>
public enum ConnectionError {
	NoConnection,
	GeneralError,
	None
}
