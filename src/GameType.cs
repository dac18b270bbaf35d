/// <summary>
/// Five game types; Ninguno is last, so the default is Concurso.
/// </summary>
public enum GameType {
	Concurso,
	Torneo,
	Entrenamiento,
	GAMETYPE_TIME,
	Ninguno
}
