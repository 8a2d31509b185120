using UnityEngine;

/// <summary>
/// The game screen's get-ready banner. Enabled, it shows and fades out, then starts play, or, with
/// changingPlane set, clears it and resumes the paused game with the new jet. Then it disables
/// itself.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class FadeTexture : MonoBehaviour {

	[HideInInspector]
	public bool changingPlane;

	public float duration = 2f;

	GUITexture banner;

	float timeLeft;

	void OnEnable () {
		banner = GetComponent<GUITexture>();
		banner.enabled = true;
		timeLeft = duration;
	}

	void Update () {
		timeLeft -= Time.deltaTime;
		Color color = banner.color;
		color.a = Mathf.Clamp01(timeLeft / duration);
		banner.color = color;
		if (timeLeft > 0)
			return;

		banner.enabled = false;
		enabled = false;
		AudioManager.instance.PlayBackgroundMusic(Sound.JetFLying);
		if (changingPlane) {
			changingPlane = false;
			GameManager.instance.PauseGame(false);
		} else {
			GameManager.instance.StartGame();
		}
	}
}
