/// <summary>
/// Background music, by screen. AudioManager.music is indexed by these values.
/// </summary>
public enum Sound {
	MainMenu,
	Settings,
	JetFLying
}

/// <summary>
/// One-shot effects. AudioManager.effects is indexed by these values.
/// </summary>
public enum SoundEffect {
	Button,
	Swipe,
	Fire,
	Missile,
	Explosion
}
