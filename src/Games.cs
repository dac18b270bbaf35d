/// <summary>
/// Five games, numbered 0 to 4; WordWipe is the default.
/// </summary>
public enum Games {
	WordWipe,
	WordCubes,
	WordMatrix,
	WordTrains,
	Letris
}
