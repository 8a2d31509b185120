/*
 * Moves the player jet each frame from the joystick, or from the input axes when GUIManager has
 * mouse input on, and clamps its height and roll by fighter type. It ends the run on enemy or
 * ground contact by setting the game's health to 0. Start caches the starting pose and subscribes
 * to GameManager's start, pause and stop events, whose handlers restore the pose and toggle this
 * component, the object and the joystick. candetectCollision gates OnTriggerEnter and is cleared
 * on a hit and on pause. DestroyObject removes the event handlers.
 */
using UnityEngine;
using System.Collections;

public class JetControl : MonoBehaviour {
	GUIManager guiMan;
	Joystick joystick;
	public JetFighter fighter;
	Transform thisTransform;

	GameObject collidedObject;

	Vector3 oldPos;
	Quaternion oldRot;

	[HideInInspector]
	public bool crashed;

	[HideInInspector]
	public bool candetectCollision = true;

	public int speed = 1;

	float xLimit;

	int layerEnemy;
	int layerGround;

	GameManager managerGame;

	/// <summary>
	/// Start records oldPos and oldRot, which OnGameStarted and an unpause after a crash both
	/// restore.
	/// </summary>
	void Start () {
		guiMan = GameObject.Find ("GUIManager").GetComponent ("GUIManager")as GUIManager;
		thisTransform = transform;
		Vector3 pos = thisTransform.position;
		oldPos = pos;
		oldRot = thisTransform.rotation;
		Debug.Log (thisTransform.rotation);
		// Used in Update as a symmetric limit. For example, start x 0 gives x in -11..11.
		xLimit = pos.x + 11f;
		joystick = FindObjectOfType<Joystick>();
		layerEnemy = LayerMask.NameToLayer("Enemy");
		layerGround = LayerMask.NameToLayer("Ground");
		managerGame = GameManager.instance;
		gameObject.layer = LayerMask.NameToLayer("Player");
		joystick.enabled = true;
		managerGame.OnGameStarted += OnGameStarted;
		managerGame.OnGamePaused += OnGamePause;
		managerGame.OnGameStopped += OnGameStopped;

		speed = 1;
		candetectCollision = true;
	}

	/// <summary>
	/// Collisions stay off for one second after a crashed jet is put back at its start pose, so it
	/// cannot be hit again at once.
	/// </summary>
	IEnumerator reCollide(){
		yield return new WaitForSeconds(1);
		candetectCollision = true;
	}

	void OnGameStopped ()
	{
		gameObject.SetActive(false);
		this.enabled = false;
		joystick.enabled = true;
	}

	/// <summary>
	/// Removes the three handlers that Start added, so GameManager's events no longer call into
	/// this component.
	/// </summary>
	public void DestroyObject(){
		managerGame.OnGameStarted -= OnGameStarted;
		managerGame.OnGamePaused -= OnGamePause;
		managerGame.OnGameStopped -= OnGameStopped;
	}

	void OnGameStarted ()
	{
		thisTransform.position = oldPos;
		thisTransform.rotation = oldRot;
		gameObject.SetActive(true);
		this.enabled = true;
		joystick.enabled = true;
		candetectCollision = true;
	}
	
	/// <summary>
	/// Pausing disables Update and the joystick and stops collision checks. Unpausing re-enables
	/// them. If crashed is set, the jet is first reset to its start pose, and collisions resume
	/// through reCollide a second later instead of at once.
	/// </summary>
	void OnGamePause (bool pause)
	{
		this.enabled = !pause;
		if(!pause && !gameObject.activeSelf) {
			gameObject.SetActive(true);
		}

		if (pause)
			candetectCollision = false;
		else if (crashed) {
			crashed = false;
			thisTransform.position = oldPos;
			thisTransform.rotation = oldRot;
			StartCoroutine(reCollide());
		}

		else if (!pause && !crashed) {
			candetectCollision = true;
		}

		joystick.enabled = !pause;
	}
	
	void Update () {
		Vector2 axis = joystick.position;
		Vector3 angle = thisTransform.eulerAngles;
		Vector3 pos = thisTransform.position;

		if (guiMan.mouseEnabled) {
			axis.x = Input.GetAxis ("Horizontal");
			axis.y = Input.GetAxis ("Vertical");
		}

		// The axis moves the jet by its raw value every frame, while speed only scales the roll.
		pos.x += axis.x;
		pos.y += axis.y;

		// For example, axis.x 0.5 with speed 1 gives a roll change of 0.5 degrees this frame.
		float ang = axis.x * speed;

		switch (fighter) {
		case JetFighter.Bomber:
			pos.y = Mathf.Clamp (pos.y, 16, 25);
			Debug.Log ("bonber rotation");
			// The Bomber rolls the opposite way. eulerAngles keeps z in 0..360, so the limits are
			// checked on both sides of 0: a z between 35 and 100 becomes 35 and one between 300
			// and 325 becomes 325, which holds the roll within about 35 degrees of level.
			angle.z -= ang;
			
			int z = (int)angle.z;
			if (z > 300 && z < 325) {
				Debug.Log (z);
				angle.z = 325;
			} else if (z < 100 && z > 35) {
				Debug.Log (z);
				angle.z = 35;
			}
			
			break;
		case JetFighter.Fighter:
			pos.y = Mathf.Clamp (pos.y, 16, 25);
			Debug.Log ("fighter rotation");
			angle.z += ang;
			// Holds the roll within 35 degrees either side of 180.
			angle.z = Mathf.Clamp (angle.z, 145, 215);
			break;
		case JetFighter.Stealth:
			Debug.Log ("stealth rotation");
			// The Stealth flies lower than the others, at a height of 10..17 instead of 16..25.
			pos.y = Mathf.Clamp (pos.y, 10f, 17);
			angle.z += ang;
			angle.z = Mathf.Clamp (angle.z, 145, 215);

			int s = (int)angle.z;
			if (s > 300 && s < 325) {
				angle.z = 325;
			} else if (s < 100 && s > 35) {
				angle.z = 35;
			}

			break;
		case JetFighter.M346:
			pos.y = Mathf.Clamp (pos.y, 16, 25);
			angle.z += ang;
			angle.z = Mathf.Clamp (angle.z, 145, 215);
			break;
		case JetFighter.Drone:
			pos.y = Mathf.Clamp (pos.y, 16, 25);
			angle.z += ang;
			angle.z = Mathf.Clamp (angle.z, 145, 215);
			break;
		}
		pos.x = Mathf.Clamp (pos.x, -xLimit, xLimit);
		thisTransform.position = pos;
		thisTransform.eulerAngles = angle;
	}

	void OnTriggerEnter(Collider other){

		if (!candetectCollision)
			return;
		int collidedLayer = other.gameObject.layer;
		// Enemy colliders sit on a child of the object that holds Enemy, so the component is
		// looked up on the parent. Collisions are switched off first, so a single contact sets
		// health to 0 only once.
		if (collidedLayer == layerEnemy) {
			Enemy enemy = other.transform.parent.GetComponent<Enemy>();
			if(enemy){
				candetectCollision = false;
				enemy.hitCount = Enemy.blastCount;
				managerGame.health = 0;
			}
		} else if(collidedLayer == layerGround) {
			candetectCollision = false;
			managerGame.health = 0;
		}
	}
}
