/// <summary>
/// Six game modes; Ninguno is last, so the default is Entrenamiento.
/// </summary>
public enum GameMode
{
	Entrenamiento,
	Carrera,
	Letris,
	Mosaico,
	Laberinto,
	Ninguno
}
