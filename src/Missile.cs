/*
 * Flies a physics-driven missile and puts it back in its holder when it leaves range or hits an
 * enemy. Start caches the original parent and local position. Launch adds a fixed force along the
 * missile's up axis. disable stops and hides the body, makes it kinematic and reparents it at
 * startPos, ready for the next Launch. A hit sets the Enemy's hitCount to blastCount and adds one
 * to the score.
 */
using UnityEngine;

public class Missile : MonoBehaviour {
	
	Transform thisTransform;
	
	Rigidbody thisRigidbody;
	
	GameObject thisObject;
	
	public bool isEnemyMissile;
	
	GameManager managerGame;
	
	Transform cache;
	
	Vector3 startPos = Vector3.zero;
	
	GameObject smokeTrail;
	
	void Start () {
		// Launch may have run Start already; running it again would cache the detached missile.
		if (thisRigidbody)
			return;
		thisTransform = transform;
		thisRigidbody = rigidbody;
		// A zero limit keeps the body from spinning, so it holds the heading given at launch.
		thisRigidbody.maxAngularVelocity = 0;
		thisObject = gameObject;
		managerGame = GameManager.instance;
		cache = thisTransform.parent;
		startPos = thisTransform.localPosition;
		smokeTrail = thisTransform.FindChild("SmokeTrail").gameObject;
	}

	public void Launch(Transform parentFlight){
		if (!thisRigidbody) {
			Start();
		}
		
		enabled = true;
		
		thisObject.SetActive(true);
		
		smokeTrail.SetActive(true);
		
		thisRigidbody.isKinematic = false;
		
		// Parenting to the flight makes the offset below relative to the plane. Detaching
		// afterwards keeps that world position, so the missile then flies free of the plane.
		thisTransform.parent = parentFlight;
		
		thisTransform.localPosition = new Vector3(-0.35f,0,4.7f);
		
		thisTransform.parent = null;
		
		thisRigidbody.AddForce(thisTransform.up * 13500);
		
	}

	public void Launch(){
		if (!thisRigidbody) {
			Start();
		}
		
		enabled = true;
		
		thisObject.SetActive(true);
		
		smokeTrail.SetActive(true);
		
		thisRigidbody.isKinematic = false;
		
		thisTransform.localPosition = startPos;
		
		thisRigidbody.AddForce(thisTransform.up * 13500);
		
	}
	
	void Update () {
		
		Vector3 pos = thisTransform.localPosition;
		int positionZ = (int)pos.z;
		// The int cast truncates toward zero: z -820.9 becomes -820, which does not pass the test,
		// so an enemy missile is put away only from -821. Likewise a player missile is put away
		// from 501.
		if (isEnemyMissile && positionZ < -820) {
			disable();
		} else if (!isEnemyMissile && positionZ > 500) {
			disable();
		}
	}

	public void disable(){
		// Returns early when the missile is already put away, because Update and OnTriggerEnter
		// can both call this method.
		if (!enabled || !thisObject.activeSelf)
			return;
		
		thisRigidbody.velocity = Vector3.zero;
		
		thisRigidbody.isKinematic = true;
		
		thisObject.SetActive(false);

		smokeTrail.SetActive(false);
		
		thisTransform.parent = cache;
		
		thisTransform.localPosition = startPos;
		
		enabled = false;
	}
	
	void OnTriggerEnter(Collider other){
		Transform transParent = other.transform.parent;

		if(transParent){
			Enemy enemy = transParent.GetComponent<Enemy>();
			if(enemy){
				enemy.hitCount = Enemy.blastCount;
				managerGame.score ++;
				disable();
			}
		}
	}
}
