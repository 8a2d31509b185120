using UnityEngine;

/// <summary>
/// An enemy plane from EnemyManager's cache, disabled and hidden there until Spawn puts it far
/// ahead of the player, in the player's band, and flies it toward and past the player. It fires
/// pairs of bullets and now and then a missile. Each player hit adds to hitCount: from burnCount it
/// burns, at blastCount it blows up for one point. It freezes while the game is paused.
/// </summary>
public class Enemy : MonoBehaviour {

	public JetFighter fighter = JetFighter.F16A;

	[HideInInspector]
	public int hitCount;

	[HideInInspector]
	public Transform blastEffect;

	public float speed = 60;

	public float fireInterval = 2;

	// One volley in missileChance also launches a missile.
	public int missileChance = 3;

	const int burnCount = 5;

	public const int blastCount = 10;

	const float spawnDistance = 350;

	// Past this z the enemy has flown by the player and goes back to the cache.
	const float passedZ = -30;

	Transform thisTransform;

	EnemyManager managerEnemy;

	GameManager managerGame;

	bool burning;

	float fireTimer;

	void Awake () {
		thisTransform = transform;
		managerEnemy = EnemyManager.instance;
		managerGame = GameManager.instance;
		managerGame.OnGameStopped += OnGameStopped;
		ShowModel(false);
		enabled = false;
	}

	void OnGameStopped () {
		if (enabled)
			Stop();
	}

	public void Spawn () {
		Vector3 pos = managerEnemy.player.position;
		pos.z += spawnDistance;
		thisTransform.parent = null;
		thisTransform.position = pos;
		thisTransform.rotation = Quaternion.Euler(0, 180, 0);
		hitCount = 0;
		burning = false;
		fireTimer = fireInterval;
		ShowModel(true);
	}

	public void Stop () {
		managerEnemy.RestoreEffect(blastEffect);
		blastEffect = null;
		hitCount = 0;
		burning = false;
		ShowModel(false);
		thisTransform.parent = managerEnemy.cacheEnemy;
		thisTransform.localPosition = Vector3.zero;
		enabled = false;
	}

	void Update () {
		if (managerEnemy.gamePaused)
			return;

		if (hitCount >= blastCount) {
			managerGame.score++;
			managerEnemy.BlastPlane(this);
			return;
		}
		if (hitCount >= burnCount && !burning) {
			burning = true;
			managerEnemy.BurnPlane(this);
		}

		float dTime = Time.deltaTime;
		thisTransform.position += thisTransform.forward * speed * dTime;
		if (thisTransform.position.z < passedZ) {
			Stop();
			return;
		}

		fireTimer -= dTime;
		if (fireTimer <= 0) {
			fireTimer = fireInterval;
			managerEnemy.FireBulletAtPos(thisTransform, fighter);
			if (Random.Range(0, missileChance) == 0) {
				managerEnemy.LaunchMissile(thisTransform);
			}
		}
	}

	/// <summary>
	/// The model and its collider are the children; the burn effect is put back before hiding.
	/// </summary>
	void ShowModel (bool show) {
		foreach (Transform child in thisTransform) {
			child.gameObject.SetActive(show);
		}
	}
}
