/// <summary>
/// Plane kinds and purchases. The selection screen's slots 0..2 are cast to M346, Drone and
/// Stealth; the jets bought as the drone and the stealth are slots 4 and 5, Fighter and Bomber.
/// </summary>
public enum JetFighter {
	M346,
	Drone,
	Stealth,
	F16A,
	Fighter,
	Bomber,
	MoreLives,
	noads
}
