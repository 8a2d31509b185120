using UnityEngine;

/// <summary>
/// The main menu's animated character: while enabled, steps its GUITexture through its frames.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class CharacterAnimator : MonoBehaviour {

	public Texture[] frames;

	public float frameTime = 0.1f;

	GUITexture gui;

	int frame;

	float timer;

	void Awake () {
		gui = GetComponent<GUITexture>();
	}

	void Update () {
		if (frames == null || frames.Length == 0)
			return;
		timer += Time.deltaTime;
		if (timer < frameTime)
			return;
		timer -= frameTime;
		frame = (frame + 1) % frames.Length;
		gui.texture = frames[frame];
	}
}
