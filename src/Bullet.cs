using UnityEngine;

/// <summary>
/// A bullet from EnemyManager's caches. Fire starts it at the left or right gun of the plane it
/// leaves and flies it along that plane's forward. A player bullet adds a hit to the Enemy it
/// meets; an enemy bullet takes health from the jet. It goes back to its cache on a hit, past its
/// range or when the game stops, and freezes while the game is paused.
/// </summary>
public class Bullet : MonoBehaviour {

	[HideInInspector]
	public bool isRight;

	[HideInInspector]
	public bool isEnemyBullet;

	public float speed = 200;

	public float range = 500;

	public int damage = 10;

	Transform thisTransform;

	EnemyManager managerEnemy;

	GameManager managerGame;

	int layerEnemy;

	float travelled;

	void Awake () {
		thisTransform = transform;
		managerEnemy = EnemyManager.instance;
		managerGame = GameManager.instance;
		layerEnemy = LayerMask.NameToLayer("Enemy");
		managerGame.OnGameStopped += Stop;
		gameObject.SetActive(false);
	}

	public void Fire (Transform from, JetFighter fighter) {
		// The enemy F16A's guns sit further out on its wings.
		float gun = fighter == JetFighter.F16A ? 1.5f : 1f;
		thisTransform.parent = null;
		thisTransform.rotation = from.rotation;
		thisTransform.position = from.position + from.right * (isRight ? gun : -gun);
		travelled = 0;
		gameObject.SetActive(true);
	}

	void Update () {
		if (managerEnemy.gamePaused)
			return;
		float step = speed * Time.deltaTime;
		thisTransform.position += thisTransform.forward * step;
		travelled += step;
		if (travelled > range) {
			Stop();
		}
	}

	void Stop () {
		if (!gameObject.activeSelf)
			return;
		gameObject.SetActive(false);
		thisTransform.parent = isEnemyBullet ? managerEnemy.cacheBulletEnemy : managerEnemy.cacheBulletPlayer;
		thisTransform.localPosition = Vector3.zero;
	}

	void OnTriggerEnter (Collider other) {
		if (isEnemyBullet) {
			JetControl jet = other.GetComponent<JetControl>();
			if (jet && jet.candetectCollision) {
				managerGame.health = Mathf.Max(0, managerGame.health - damage);
				Stop();
			}
		} else if (other.gameObject.layer == layerEnemy) {
			Transform transParent = other.transform.parent;
			Enemy enemy = transParent ? transParent.GetComponent<Enemy>() : null;
			if (enemy && enemy.enabled) {
				enemy.hitCount++;
				Stop();
			}
		}
	}
}
