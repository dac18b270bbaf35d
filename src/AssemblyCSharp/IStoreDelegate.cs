/*
 * Declares an interface with a single callback that receives a boolean.
 */
namespace AssemblyCSharp
{
	public interface IStoreDelegate
	{
		void compraFinalizadaConExito(bool yes);
	}
}
