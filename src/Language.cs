/// <summary>
/// Two languages, es as 0 and default, en as 1.
/// </summary>
public enum Language
{
	es,
	en
}
