/// <summary>
/// Callbacks for a button press by string id, a bar press and a Letra selection.
/// </summary>
public interface TableManagerInterface
{
	void botonPulsado(string idBoton);
	void barraPulsada();
	void letraSeleccionada(Letra letra);
}
