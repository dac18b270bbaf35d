/// <summary>
/// Three power types; Fuego is value 0 and default.
/// </summary>
public enum PowerType
{
	Fuego,
	Hielo,
	Tiempo
}
