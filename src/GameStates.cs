/// <summary>
/// Eighteen game states from Splash to NewRank; Splash is value 0 and so the default.
/// </summary>
public enum GameStates {
	Splash,
	MainTitle,
	Game,
	Resalting,
	Deleting,
	Selecting,
	PauseIngame,
	BuyIngame,
	BuyMythIngame,
	Premium,
	PremiumLevelCleared,
	LevelCleared,
	TutorialCleared,
	Loading,
	FullscreenAd,
	Surrending,
	MaxReached,
	NewRank
}
