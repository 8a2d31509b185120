using UnityEngine;

/// <summary>
/// boundary object for GUI elements
/// </summary>
public class Boundary {
	/// <summary>
	/// Pixel-space corners that Joystick clamps its texture inset to.
	/// </summary>
	public Vector2 min = Vector2.zero;
	public Vector2 max = Vector2.zero;
}
