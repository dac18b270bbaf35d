/*
 * Holds the three level kinds, with Aleatory as value 0 and default.
 */
namespace LevelsStructure
{
	public enum LevelsType
	{
		Aleatory,
		Mythical,
		Tutorial
	}
}
