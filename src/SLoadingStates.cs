/// <summary>
/// Four loading states ending in EndLoading; LoadWords is the default.
/// </summary>
public enum SLoadingStates
{
	LoadWords,
	LoadLevels,
	LoadTextures,
	EndLoading
}
