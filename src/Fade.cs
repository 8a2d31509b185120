using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A full-screen colour fade over everything. Fading in goes from the colour to clear, fading out
/// from clear to the colour; onFinish is called when it ends, and the fade removes itself.
/// </summary>
public class Fade : MonoBehaviour {

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay) {
		StartAlphaFade(color, isFadeIn, duration, delay, null);
	}

	public static void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish) {
		Fade fade = new GameObject("Fade").AddComponent<Fade>();
		fade.StartCoroutine(fade.AlphaFade(color, isFadeIn, duration, delay, onFinish));
	}

	IEnumerator AlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onFinish) {
		GUITexture screen = gameObject.AddComponent<GUITexture>();
		screen.texture = new Texture2D(1, 1);
		screen.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		color.a = isFadeIn ? 1 : 0;
		screen.color = color;
		yield return new WaitForSeconds(delay);
		for (float t = 0; t < duration; t += Time.deltaTime) {
			color.a = isFadeIn ? 1 - t / duration : t / duration;
			screen.color = color;
			yield return null;
		}
		color.a = isFadeIn ? 0 : 1;
		screen.color = color;
		if (onFinish != null) {
			onFinish();
		}
		Destroy(gameObject);
	}
}
