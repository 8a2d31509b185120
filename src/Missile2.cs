/*
 * Steers a homing missile toward a target each frame by moving its transform directly. Hit
 * attaches it to the launching transform to take a start offset, then detaches it and turns on
 * Update. Player missiles chase the target's current position, while enemy missiles fly at a point
 * fixed at launch. Every ending (a hit, leaving range or a game stop) goes through OnGameStopped,
 * which reparents the missile at startPos with its original rotation and deactivates it and its
 * children.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Missile2 : MonoBehaviour {
	
	Transform thisTransform;
	
	GameObject thisGameObject;
	
	public Transform target;
	
	Transform cache;
	
	bool targetHit;
	
	bool canUpdate;
	
	Quaternion oRot;
	
	Vector3 startPos;
	
	int layerEnemy;
	
	int layerPlayer;

	[HideInInspector]
	public bool isEnemyMissile;
	
	Vector3 tPos = Vector3.zero;
	
	AudioManager managerAudio;
	
	GameManager managerGame;
	
	GUIManager uiManager;
	
	void Start () {
		// Hit may have run Start already; running it again would cache the detached missile.
		if (thisGameObject)
			return;
		thisTransform = transform;
		managerGame = GameManager.instance;
		managerAudio = AudioManager.instance;
		cache = thisTransform.parent;
		startPos = thisTransform.localPosition;
		thisGameObject = gameObject;
		oRot = thisTransform.rotation;
		uiManager = GUIManager.instance;
		layerEnemy = LayerMask.NameToLayer("Enemy");
		layerPlayer = LayerMask.NameToLayer("Player");
		managerGame.OnGamePaused += OnGamePause;
		managerGame.OnGameStopped += OnGameStopped;
	}

	void OnGameStopped ()
	{
		// Ignores stop events for missiles that are not in flight.
		if (!enabled)
			return;
		
		canUpdate = false;
		thisTransform.parent = cache;
		thisTransform.localPosition = startPos;
		thisTransform.rotation = oRot;
		enabled = false;
		targetHit = false;
		
		ActivateChildren(thisGameObject, false);
		target = null;
	}

	void OnGamePause (bool pause)
	{
		if (!enabled)
			return;
		
		canUpdate = !pause;
		
	}

	/// <summary>
	/// A null target returns before anything is activated or moved.
	/// </summary>
	public void Hit(Transform targetToHit, Transform from){
		if(!targetToHit)
			return;
		
		
		if (!thisGameObject) {
			Start();
		}
		
		ActivateChildren(thisGameObject, true);
		
		thisTransform.parent = from;
		
		if (isEnemyMissile) {
			thisTransform.localPosition = new Vector3 (0f, 0.9f, 0f);

			tPos = targetToHit.position;
			// Enemy missiles stop once past z -19 (see Update).
			tPos.z = -20;

		} else {
			thisTransform.localPosition = new Vector3 (-0.35f, 0, 4.7f);
			
			managerAudio.PlayEffect (SoundEffect.Missile);

			uiManager.missileCount--;
		}
		enabled = true;
		
		target = targetToHit;
		
		// Detaching after the local offset is set keeps the world position, so the missile flies
		// on its own.
		thisTransform.parent = null;
		
		canUpdate = true;
		
	}
	
	void Update () {
		if(canUpdate && target)
		{
			Vector3 thisPos = thisTransform.position;
			
			float dTime = Time.deltaTime;
			
			Vector3 dir = tPos - thisPos;
			
			if(isEnemyMissile){
				int positionZ = (int)thisPos.z;
				// Truncation makes -19.9 read as -19, so the missile stops at z -20 or lower, the
				// same z as its fixed aim point.
				if(positionZ < -19){
					canUpdate = false;
					targetHit = false;
					OnGameStopped();
					return;
				}
			}
			else{
				tPos = target.position;
				// A player missile gives up once its target passes z 495.
				if(tPos.z > 495)
				{
					OnGameStopped();
					return;
				}
				
				// The missile aims one unit above the target's pivot.
				tPos.y ++;
				dir = tPos - thisPos;
				
				float dist = Vector3.Distance(tPos, thisPos);

				// A target within 2 units counts as hit: its Enemy gets hitCount set to
				// blastCount, and the missile is put away.
				if(!targetHit && ((int)dist) < 2)
				{
					Enemy enemy = target.GetComponent<Enemy>();
					canUpdate = false;
					enemy.hitCount = Enemy.blastCount;
					targetHit = true;
					OnGameStopped();
					return;
				}
				else if(!targetHit && dir.magnitude < 1)
				{
					Enemy enemy = target.GetComponent<Enemy>();
					canUpdate = false;
					enemy.hitCount = Enemy.blastCount;
					targetHit = true;
					OnGameStopped();
					return;
				}
			}
			
			Quaternion rot = Quaternion.LookRotation(dir);
			
			// Turns 3*dTime of the remaining angle each frame, which is 5 percent per frame at 60
			// fps, so the missile curves instead of snapping to its aim.
			thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, rot, (3f * dTime));
			
			// Speed grows with level: at level 2 it is 120 + 50 = 170 units per second.
			// MoveTowards never passes tPos.
			thisTransform.position = Vector3.MoveTowards(thisPos, tPos,(120 + managerGame.level * 25) * dTime);
		}
	}
	
	
	/// <summary>
	/// The recursion sets each descendant's own active flag, so children that were left inactive
	/// are switched on with the missile.
	/// </summary>
	void ActivateChildren(GameObject g, bool active)
	{
		g.SetActive(active);
		foreach(Transform child in g.transform)
		{
			ActivateChildren(child.gameObject, active);
		}
	}

	void OnTriggerEnter(Collider other){
		int collidedLayer = other.gameObject.layer;
		// A player missile passes through player-layer colliders.
		if (!isEnemyMissile && collidedLayer == layerPlayer){
			return;
		}
		if (!isEnemyMissile && collidedLayer == layerEnemy) {
			Enemy enemy = other.transform.parent.GetComponent<Enemy>();
			if(enemy && enemy.enabled && !targetHit){
				canUpdate = false;
				enemy.hitCount = Enemy.blastCount;
				targetHit = true;
				OnGameStopped();
				
			}
		} else if (isEnemyMissile && collidedLayer == layerPlayer) {
			// An enemy missile ignores player-layer colliders that carry a Bullet. Any other
			// player-layer contact sets health to 0.
			Bullet bullet = other.GetComponent<Bullet>();
			if(!bullet) {
				canUpdate = false;
				targetHit = true;
				managerGame.health = 0;
				OnGameStopped();
			}
		}
	}
}
