using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Awake reads the texture and pixelInset of this GUITexture.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class Joystick : MonoBehaviour {
	// tag of the object for drag assignment
	private static string joysticksTag = "joystick";
	
	// should we have a touch zone or not
	public bool touchPad;
	
	// what tap count should be reported from touch screen
	public int tapCount = -1;
	
	// deadzone for the joystick detection
	public Vector2 deadZone = Vector2.zero;
	
	// should the GUI element be disabled/faded when no touch is happening
	public bool fadeGUI;
	
	// should we normalize the output value, ie, to a value between 0 and 1
	public bool normalize;
	
	// touch zone object to be filled with touch screen
	private Rect touchZone;
	
	// the time window for when the user needs to tap the screen in order to report tapCount
	private float tapTimeWindow;
	
	// window time to capture user taps
	private static float tapTimeDelta = 0.3f;
	
	// the original pointer down position
	private Vector2 fingerDownPos;
	
	private float firstDeltaTime;
	
	// game object GUI controller if not touchPad is chosen
	private GUITexture gui;
	
	// default pixel rect of the GUI element
	private Rect defaultRect;
	
	// boudry object for the joystick location
	private Boundary guiBoundary = new Boundary();
	
	// guiTouchOffset based on the bounds given
	private Vector2 guiTouchOffset;
	
	// center vector of the rect calculated from the offset
	private Vector2 guiCenter;
	
	// ID of the last finger touching the screen (the last one's job is computed)
	private int lastFingerId = -1;
	
	// public members to query joystick status
	public bool isFingerDown { get { return (lastFingerId != -1); }}
	/// <summary>
	/// Setting this to the finger this joystick holds releases it. Other joysticks use it when they
	/// latch the same finger.
	/// </summary>
	public int latchedFinger { set { if (lastFingerId == value) Restart(); }}
	public Vector2 position { get; private set; }
	
	// list of all the joysticks in the scene
	private static List<Joystick> joysticks;
	private static bool enumeratedJoysticks;
	
	/// <summary>
	/// Runs in the editor when the component is added. If the tag is undefined, it logs and
	/// rethrows.
	/// </summary>
	void Reset()
	{	
		try
		{
			 this.gameObject.tag = joysticksTag;
		}
		catch (Exception)
		{
			Debug.LogError("The \"" + joysticksTag + "\" tag has not yet been defined in the Tag Manager.");
			throw;
		}
	}
		
	void Awake()
	{
		// initialize gui info
		gui = GetComponent<GUITexture>();
		
		// if no texture assigned, disable the object
		if(gui.texture == null) {
			Debug.LogError("Joystick object requires a valid texture!");
			this.gameObject.SetActive(false);
			return;
		}
		
		// find all the joystick objects amung active game objects in the scene to calculate their boundies
		// so they can avoid going into other GUIs and their space
		if(!enumeratedJoysticks || !joysticks.Contains(this)) {
			try
			{
				// The first Awake fills the list with every joystick in the scene; a joystick not
				// yet listed, as after a scene load, fills it anew.
				Joystick[] targets = FindObjectsOfType<Joystick>();
				joysticks = new List<Joystick>(targets.Length);
				joysticks.AddRange(targets);
				enumeratedJoysticks = true;
			}
			catch (Exception ex )
			{
				Debug.LogError("Error collecting Joystick objects: " + ex.Message);
				throw;
			}
			
		}
		
		// setup default pixel location
		defaultRect = gui.pixelInset;
		// The transform position is treated as a screen fraction. For example, x 0.1 on a 1000 px
		// screen adds 100 px. The transform is then zeroed, because a GUITexture draws at
		// transform plus inset.
		defaultRect.x += transform.position.x * Screen.width;
		defaultRect.y += transform.position.y * Screen.height;
		transform.position = new Vector3(0,0, transform.position.z);
		
		// setup the rect for touchpad control
		if(touchPad) {
			touchZone = defaultRect;
		} else {
			// if not touch pad compute for joystick movement boundary
			guiTouchOffset.x = defaultRect.width * 0.5f;
			guiTouchOffset.y = defaultRect.height * 0.5f;
			
			// compute for the center of the pixel insert
			guiCenter.x = defaultRect.x + guiTouchOffset.x;
			guiCenter.y = defaultRect.y + guiTouchOffset.y;
			
			// setup the GUI boundary
			guiBoundary.min.x = defaultRect.x - guiTouchOffset.x;
			guiBoundary.max.x = defaultRect.x + guiTouchOffset.x;
			guiBoundary.min.y = defaultRect.y - guiTouchOffset.y;
			guiBoundary.max.y = defaultRect.y + guiTouchOffset.y;
		}
	}
	
	public void Enable() {
		this.enabled = true;
	}
	public void Disable() {
		this.enabled = false;
	}
	
	/**
	 * resets the joystick position and finger assignments
	 */
	public void Restart() {
		gui.pixelInset = defaultRect;
		lastFingerId = -1;
		position = Vector2.zero;
		fingerDownPos = Vector2.zero;
		
		// reset gui color
		if(touchPad && fadeGUI) {
			Color color = gui.color;
			// Faded while idle (0.025) and brighter while touched (0.15).
			color.a = 0.025f;
			gui.color = color;
		}
	}

	void Update ()
	{	
		int count = Input.touchCount;
		
		// update the tap count timer
		if(tapTimeWindow > 0) {
			tapTimeWindow -= Time.deltaTime;
		}
		else {
			tapCount = 0;
		}
		
		// if no touches, then restart the state (just to make sure no crap)
		if(count == 0) {
			Restart();
		}
		else {
			for (int i = 0; i < count; i++) {
				
				Touch touch = Input.GetTouch(i);
				Vector2 guiTouchPos = touch.position - guiTouchOffset;
				bool shouldLatchFinger = false;
				
				// if this is a touch pad, then work with this joystick if it belongs to the touchzone
				if(touchPad && touchZone.Contains(touch.position)) {
					shouldLatchFinger = true;
				}
				// otherwise do the testing based on the gui position boundary
				// the contains should work like magic on gui textures
				else if(gui.HitTest(touch.position)) {
					shouldLatchFinger = true;
				}
				
				// assignment portion since joystick is based on touch
				// latch the finger if this is a new touch
				if(shouldLatchFinger) {
					// Only a finger id other than the one already held gets latched.
					if(lastFingerId == -1 || lastFingerId != touch.fingerId) {
						
						// if touchpad calculate the finger position
						if(touchPad) {
							if(fadeGUI) {
								Color color = gui.color;
								color.a = 0.15f;
								gui.color = color;
							}
							lastFingerId = touch.fingerId;
							fingerDownPos = touch.position;
						}
						lastFingerId = touch.fingerId;
						
						// accumulate tap count
						if(tapTimeWindow > 0)
							tapCount++;
						else {
							tapCount = 1;
							tapTimeWindow = tapTimeDelta;
						}
						
						// latch finger in other joystick objects
						foreach (Joystick j in joysticks) {
							if(j == this)
								continue;
							j.latchedFinger = touch.fingerId; 
						}
					}
				}
				
				// if the accepted touch is already the one doing the job, the map the other joystick
				// commands to it
				if(lastFingerId == touch.fingerId) {
					
					// return the last accepted finger tap count
					if(touch.tapCount > tapCount) {
						tapCount = touch.tapCount;
					}
					
					if(touchPad) {
						// move the joystick away from the touch position
						position = new Vector2(Mathf.Clamp((touch.position.x - fingerDownPos.x)/(touchZone.width/2),-1,1),
									Mathf.Clamp((touch.position.y - fingerDownPos.y)/(touchZone.height/2),-1,1));
					}
					else {
						// move the joystick away from the touch position
						gui.pixelInset = new Rect(Mathf.Clamp(guiTouchPos.x, guiBoundary.min.x, guiBoundary.max.x),
								Mathf.Clamp(guiTouchPos.y, guiBoundary.min.y, guiBoundary.max.y), gui.pixelInset.width,
								gui.pixelInset.height );
					}
					
					// check if touch has ended and then restart
					if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
						Restart();
				}
			}
		} // end of count check
		
		// fix the position if joystick does not move based on touch (just joystick)
		if (!touchPad)
			position = new Vector2((gui.pixelInset.x + guiTouchOffset.x - guiCenter.x)/guiTouchOffset.x, 
								(gui.pixelInset.y + guiTouchOffset.y - guiCenter.y)/guiTouchOffset.y);
			
		// get absolute position
		float absoluteX = Mathf.Abs(position.x);
		float absoluteY = Mathf.Abs(position.y);
		
		// Input below the dead zone becomes 0. With normalize, the rest is rescaled to start at 0
		// at the dead-zone edge. deadZone 0.2 and input 0.6 give (0.6-0.2)/0.8 = 0.5.
		if (absoluteX < deadZone.x)
		{
		// dead zone x
			position = new Vector2(0, position.y);
		}
		else if (normalize)
		{
		// normalize value
			position = new Vector2(Mathf.Sign(position.x) * (absoluteX - deadZone.x) / (1 - deadZone.x), position.y);
		}	
		
		if (absoluteY < deadZone.y)
		{
		// dead zone y
			position = new Vector2(position.x, 0);
		}
		else if (normalize)
		{
		// normalize value
			position = new Vector2(position.x, Mathf.Sign(position.y) * (absoluteY - deadZone.y) / (1 - deadZone.y));
		}

	}
}
