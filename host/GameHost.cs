// The start: `dotnet run --project host [-- --mouse]` plays the game from commands typed one a
// line (tap, swipe, stick, click, key, axis, wait) and prints what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ChartboostSDK;
using UnityEngine;

public static class GameHost
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	/// <summary>
	/// Prints the screen once before any input is read, and then once after each command. An error
	/// message replaces that description, so a failed command shows only its error. Blank lines are
	/// skipped without output. The loop ends on end of input or when the engine asks to quit, and
	/// the quit flag is checked before the next line is read.
	/// </summary>
	public static int Main(string[] args)
	{
		GameScenes.Start(Array.IndexOf(args, "--mouse") >= 0);
		Console.WriteLine(Describe());
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0)
				continue;
			string error = Command(line);
			Console.WriteLine(error ?? Describe());
		}
		return 0;
	}

	/// <summary>Carries out one command line; returns an error message or null.</summary>
	public static string Command(string line)
	{
		// Splitting on null breaks at any whitespace and drops empty pieces, so "tap   play" gives
		// two words. A missing argument then throws IndexOutOfRangeException, which becomes
		// "cannot read".
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
			case "tap": return Tap(words[1]);
			case "click": return Click(words[1]);
			case "swipe": Swipe(Number(words[1])); return null;
			case "stick": Stick(Number(words[1]), Number(words[2]), Number(words[3])); return null;
			// Key names parse case-insensitively, so "escape" matches Escape. A name that is not a
			// KeyCode throws ArgumentException, which is reported as "cannot read".
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); return null;
			case "axis": Axis(Number(words[1]), Number(words[2]), Number(words[3])); return null;
			case "wait": Engine.Run(Number(words[1])); return null;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
		{
			return "cannot read: " + line;
		}
		// Reached only when the first word matched no case, so words[0] exists here.
		return "unknown command: " + words[0] + " (tap, swipe, stick, click, key, axis, wait)";
	}

	static float Number(string word)
	{
		// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
		return float.Parse(word, Invariant);
	}

	/// <summary>A finger touches the named element and lifts, one frame each.</summary>
	public static string Tap(string name)
	{
		GUITexture target = Showing(name);
		if (target == null)
			return name + " is not on the screen";
		Vector2 at = Centre(target);
		Touch(at, Vector2.zero, TouchPhase.Began);
		Touch(at, Vector2.zero, TouchPhase.Ended);
		return null;
	}

	/// <summary>A finger drags dx pixels across the middle of the screen over six frames.</summary>
	public static void Swipe(float dx)
	{
		// Starts at the horizontal middle, 80 pixels below the top. For example, dx 300 gives six
		// Moved frames of 50 pixels each, ending 300 pixels right of the start; with Began and
		// Ended the swipe takes eight frames.
		Vector2 at = new Vector2(Screen.width / 2, Screen.height - 80);
		Touch(at, Vector2.zero, TouchPhase.Began);
		for (int i = 0; i < 6; i++)
		{
			at.x += dx / 6;
			Touch(at, new Vector2(dx / 6, 0), TouchPhase.Moved);
		}
		Touch(at, Vector2.zero, TouchPhase.Ended);
	}

	/// <summary>A finger holds the joystick pushed by (dx, dy) pixels for the given seconds.</summary>
	public static void Stick(float dx, float dy, float seconds)
	{
		Joystick joystick = UnityEngine.Object.FindObjectOfType<Joystick>();
		// Without a joystick on the screen, the time still passes, so a script of commands keeps
		// its timing.
		if (joystick == null)
		{
			Engine.Run(seconds);
			return;
		}
		Vector2 at = Centre(joystick.GetComponent<GUITexture>());
		Touch(at, Vector2.zero, TouchPhase.Began);
		Vector2 held = at + new Vector2(dx, dy);
		// The whole push is sent as one Moved delta, then held with Stationary frames. The total
		// is the rounded frame count plus three frames.
		Touch(held, held - at, TouchPhase.Moved);
		for (int frames = Mathf.RoundToInt(seconds / Engine.FrameTime); frames > 0; frames--)
			Touch(held, Vector2.zero, TouchPhase.Stationary);
		Touch(held, Vector2.zero, TouchPhase.Ended);
	}

	public static string Click(string name)
	{
		GUITexture target = Showing(name);
		if (target == null)
			return name + " is not on the screen";
		// Only the button release is fed, in one frame.
		Input.FeedMouseUp(0, Centre(target));
		Engine.Step();
		return null;
	}

	public static void Key(KeyCode key)
	{
		// Only the key release is fed, in one frame.
		Input.FeedKeyUp(key);
		Engine.Step();
	}

	public static void Axis(float horizontal, float vertical, float seconds)
	{
		Input.FeedAxis("Horizontal", horizontal);
		Input.FeedAxis("Vertical", vertical);
		Engine.Run(seconds);
		// Both axes go back to zero afterwards, so the input does not stay held into the next
		// command.
		Input.FeedAxis("Horizontal", 0);
		Input.FeedAxis("Vertical", 0);
	}

	static void Touch(Vector2 position, Vector2 delta, TouchPhase phase)
	{
		Input.FeedTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase, tapCount = 1 });
		Engine.Step();
	}

	static Vector2 Centre(GUITexture element)
	{
		Rect inset = element.pixelInset;
		Vector3 pos = element.transform.position;
		// The transform position is a fraction of the screen, and the inset adds pixels. For
		// example, the joystick at position (0, 0) with inset (100, 520, 150, 150) is centred at
		// (175, 595).
		return new Vector2(pos.x * Screen.width + inset.x + inset.width / 2, pos.y * Screen.height + inset.y + inset.height / 2);
	}

	/// <summary>The GUI elements drawn now: enabled, active, and on a layer the camera draws.</summary>
	public static List<GUIElement> ShowingElements()
	{
		List<GUIElement> showing = new List<GUIElement>();
		Camera camera = Camera.main;
		foreach (GUIElement element in UnityEngine.Object.FindObjectsOfType<GUIElement>())
		{
			// Checks the element's own layer against the camera's mask. For example, a layer-11
			// button under guiLayer 33 gives 33 & 2048 = 0, so it is skipped. With no main camera,
			// no layer is filtered out.
			if (!element.enabled || (camera != null && (camera.cullingMask & (1 << element.gameObject.layer)) == 0))
				continue;
			GUITexture texture = element as GUITexture;
			// Images with no texture or full transparency count as not drawn, as do labels with no
			// text.
			if (texture != null && (texture.texture == null || texture.color.a <= 0))
				continue;
			GUIText text = element as GUIText;
			if (text != null && string.IsNullOrEmpty(text.text))
				continue;
			showing.Add(element);
		}
		return showing;
	}

	public static GUITexture Showing(string name)
	{
		// Returns the first drawn GUITexture with that name. A GUIText of the same name is passed
		// over, so labels cannot be tapped or clicked.
		foreach (GUIElement element in ShowingElements())
			if (element.name == name && element is GUITexture)
				return (GUITexture)element;
		return null;
	}

	public static string Describe()
	{
		GUIManager gui = GUIManager.instance;
		GameManager game = GameManager.instance;
		StringBuilder text = new StringBuilder();
		text.AppendFormat("[{0}] score {1} health {2} level {3} missiles {4}", gui.currentUI, game.score, game.health, game.level, gui.missileCount);
		if (CBExternal.openAd != null)
			text.Append(" ad: ").Append(CBExternal.openAd);
		text.Append("\nshowing:");
		foreach (GUIElement element in ShowingElements())
		{
			GUIText label = element as GUIText;
			GUITexture image = element as GUITexture;
			text.Append(' ').Append(label != null ? element.name + "=\"" + label.text + "\"" : element.name);
			// The texture name is appended only when it is non-blank and differs from the
			// element's name. This shows, for example, which frame the character button or a
			// selection image currently has.
			if (image != null && image.texture.name != "" && image.texture.name != element.name)
				text.Append('(').Append(image.texture.name).Append(')');
		}
		return text.ToString();
	}
}
