/*
 * Builds fixed pools of bullets, missiles, enemies and effects once at start, then hands them out
 * round-robin so nothing is instantiated during play. Each pool is an array with its own index
 * that wraps to zero when it reaches the array length, so the oldest object is reused once the
 * pool is used up. Start must run before any spawn or fire call, because it fills the arrays and
 * registers the start, stop and pause handlers on GameManager. Once the game starts, a
 * self-restarting SpawnEnemy coroutine activates one pooled enemy per cycle until a pause or stop
 * halts it by name.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// It is the main class to manage enemies and track
/// them for destruction or any event.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// prefabBullet is cloned for both the player and the enemy bullet pools, and prefabMissile for
    /// both missile pools; the enemy copies are rotated at creation.
    /// </summary>
    public Transform prefabBullet;
    public Transform prefabMissile;
    public Transform prefabEnemy;

    public Transform prefabEnemy02;

    /// <summary>
    /// These Transforms only parent the pooled clones; cacheEnemy holds both enemy kinds and
    /// cacheMissile both missile kinds.
    /// </summary>
    public Transform cacheEnemy;
    public Transform cacheBulletPlayer;
    public Transform cacheBulletEnemy;
    public Transform cacheMissile;
    /// <summary>
    /// The children found here at start become the listParts pool, and RestoreEffect returns burn
    /// effects to this parent.
    /// </summary>
    public Transform particleCache;

    /// <summary>
    /// Read by SpawnBullet, LaunchMissile and the JetFighter overloads of BurnPlane and BlastPlane,
    /// so it must be set before they are called.
    /// </summary>
    [HideInInspector]
    public Transform player;

    static EnemyManager mInstance = null;

    /// <summary>
    /// Returns the first EnemyManager in the scene, or adds one on a new GameObject if none exists,
    /// and keeps it for later calls.
    /// </summary>
    public static EnemyManager instance {
        get {
            if (mInstance == null) {
                mInstance = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
                if (mInstance == null) {
                    mInstance = new GameObject("EnemyManager").AddComponent<EnemyManager>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Pool sizes are fixed in CreateCache; listBlast is the only pool filled from the Inspector.
    /// </summary>
    private Enemy[] listEnemy;
    private Enemy[] listEnemy02;
    private Bullet[] listBulletPlayer;
    private Bullet[] listBulletEnemy;
    private Missile2[] listMissilePlayer;
    private Missile2[] listMissileEnemy;
    public ParticleSystem[] listBlast;
    private GameObject[] listParts;

    private GameObject[] enemies;

    /// <summary>
    /// Each index is the next slot to hand out; it may equal the array length and is wrapped to
    /// zero at the next use, not right after the increment.
    /// </summary>
    private int indexEnemy;
    private int indexBulletEnemy;
    private int indexBulletPlayer;
    private int indexMissilePlayer;
    private int indexParticle;
    private int indexBlast;
    private int indexEnemy02;
    private int indexMissileEnemy;

    private int layerPlayer;

    [HideInInspector]
    public int level;

    /// <summary>
    /// Starts true so SpawnEnemy spawns nothing until OnGameStarted clears it.
    /// </summary>
    [HideInInspector]
     public bool gamePaused = true;

    void Start ()
    {		
		int i = 0;

		// Must be looked up before CreateCache, which puts the player bullets and missiles on this
		// layer.
		layerPlayer = LayerMask.NameToLayer("Player");

        CreateCache();

        listParts = new GameObject[particleCache.childCount];

        // Enumerating a Transform yields its direct children, so listParts holds exactly
        // childCount entries.
        foreach (Transform child in particleCache) {
            listParts[i++] = child.gameObject;
        }
		
		Debug.Log("Cache Created...");


        AdColonyManager.instance.started = true;

        GameManager.instance.OnGamePaused += OnGamePause;
        GameManager.instance.OnGameStopped += OnGameStopped;
        GameManager.instance.OnGameStarted += OnGameStarted;

       
       AuthenticateUser();
    }

   void OnApplicationPause (bool pause)
    {
		// layerPlayer is above zero only after Start has run and found the Player layer, so a
		// resume before Start does not authenticate.
		if(!pause && layerPlayer>0)
		{
    	   AuthenticateUser();
		}
    }
    void AuthenticateUser()
    {
        if (!Social.localUser.authenticated) {
            // Authenticate is asynchronous; its callback only logs the result.
            Social.localUser.Authenticate(result => Debug.Log("Login Response: " + result));
        }
    }

    /// <summary>
    /// Pool sizes: 30 player bullets, 60 enemy bullets, 8 and 6 enemies of the two kinds, 4 player
    /// and 6 enemy missiles.
    /// </summary>
    void CreateCache ()
    {

        //Player Bullet
        listBulletPlayer = new Bullet[30];

        for (int i = 0; i < 30; i++) {
            Transform cloneBullet = Instantiate(prefabBullet) as Transform;
            cloneBullet.parent = cacheBulletPlayer;
            cloneBullet.localPosition = Vector3.zero;
            cloneBullet.gameObject.layer = layerPlayer;
            listBulletPlayer[i] = cloneBullet.GetComponent<Bullet>();
        }

        //Enemy Bullet
        listBulletEnemy = new Bullet[60];

        for (int i = 0; i < 60; i++) {
            Transform cloneBullet = Instantiate(prefabBullet) as Transform;
            // Enemy bullets are turned 180 degrees about Y and keep the prefab layer instead of
            // the player layer.
            cloneBullet.rotation = Quaternion.Euler(0, 180, 0);
            cloneBullet.parent = cacheBulletEnemy;
            cloneBullet.localPosition = Vector3.zero;
            Bullet b = cloneBullet.GetComponent<Bullet>();
            b.isEnemyBullet = true;
            listBulletEnemy[i] = b;
        }

        //Enemy
        listEnemy = new Enemy[8];

        for (int i = 0; i < 8; i++) {
            Transform clone = Instantiate(prefabEnemy) as Transform;
            clone.parent = cacheEnemy;
            listEnemy[i] = clone.GetComponent<Enemy>();
        }

        listEnemy02 = new Enemy[6];
        for (int i = 0; i < 6; i++) {
            Transform clone = Instantiate(prefabEnemy02) as Transform;
            clone.parent = cacheEnemy;
            listEnemy02[i] = clone.GetComponent<Enemy>();
        }

        //Missile
        listMissilePlayer = new Missile2[4];

        for (int i = 0; i < 4; i++) {
            Transform cloneMissile = Instantiate(prefabMissile) as Transform;
            cloneMissile.parent = cacheMissile;
            cloneMissile.localPosition = Vector3.zero;
            Missile2 missile = cloneMissile.GetComponent<Missile2>();
            missile.gameObject.layer = layerPlayer;
            listMissilePlayer[i] = missile;
        }
        Debug.Log("Enemy missile...");
        listMissileEnemy = new Missile2[6];

        for (int i = 0; i < 6; i++) {
            Transform cloneMissile = Instantiate(prefabMissile) as Transform;
            cloneMissile.parent = cacheMissile;
            cloneMissile.localPosition = Vector3.zero;
            // Enemy missiles start turned -90 degrees about Y and are flagged with isEnemyMissile.
            cloneMissile.localRotation = Quaternion.Euler(0, -90, 0);
            Missile2 missile = cloneMissile.GetComponent<Missile2>();
            missile.isEnemyMissile = true;
            listMissileEnemy[i] = missile;
        }
        Debug.Log("Enemy missile...2");
    }
	
	
    /// <summary>
    /// Fires a left then a right bullet, each taking the next slot. With 30 slots and the index at
    /// 29, the left bullet gets slot 29, the index reaches 30, the second check wraps it, and the
    /// right bullet gets slot 0.
    /// </summary>
    public void SpawnBullet ()
    {

        int length = listBulletPlayer.Length;

        if (indexBulletPlayer == length) {
            indexBulletPlayer = 0;
        }

        Bullet b = listBulletPlayer[indexBulletPlayer++];
        b.isRight = false;
        b.Fire(player, JetFighter.Stealth);

        if (indexBulletPlayer == length) {
            indexBulletPlayer = 0;
        }

        b = listBulletPlayer[indexBulletPlayer++];
        b.isRight = true;
        b.Fire(player, JetFighter.Stealth);
    }

    /// <summary>
    /// Same two-shot pattern on the 60-slot enemy pool, using the caller's transform and fighter
    /// type.
    /// </summary>
    public void FireBulletAtPos (Transform eTrans, JetFighter fighter)
    {

        int length = listBulletEnemy.Length;

        if (indexBulletEnemy == length) {
            indexBulletEnemy = 0;
        }

        Bullet b = listBulletEnemy[indexBulletEnemy++];
        b.isRight = false;
        b.Fire(eTrans, fighter);

        if (indexBulletEnemy == length) {
            indexBulletEnemy = 0;
        }

        b = listBulletEnemy[indexBulletEnemy++];
        b.isRight = true;
        b.Fire(eTrans, fighter);
    }


    /// <summary>
    /// Moves the next pooled burn effect onto an enemy and stores it in that enemy's blastEffect.
    /// Only F16A and M346 get a local offset; other types keep the effect at its current world
    /// position, since the parent assignment preserves it.
    /// </summary>
    public void BurnPlane (Enemy burningPlane)
    {

        if (indexParticle == listParts.Length) {
            indexParticle = 0;
        }

        GameObject go = listParts[indexParticle++];
        if (!go.activeSelf) {
            go.SetActive(true);
        }
        Transform t = go.transform;
        t.parent = burningPlane.transform;
        burningPlane.blastEffect = t;
        switch (burningPlane.fighter) {
            case JetFighter.F16A:                
                t.localPosition = new Vector3(2, 2, 0);
            break;
            case JetFighter.M346:
                t.localPosition = new Vector3(0, 0.25f, -1.2f);
            break;
        }
    }

    /// <summary>
    /// Player version: the effect is parented to player, with an offset chosen by fighter type.
    /// </summary>
    public void BurnPlane (JetFighter fighter)
    {

        if (indexParticle == listParts.Length) {
            indexParticle = 0;
        }

        GameObject go = listParts[indexParticle++];
        if (!go.activeSelf) {
            go.SetActive(true);
        }
        Transform t = go.transform;
        t.parent = player;

        switch (fighter) {

            case JetFighter.Bomber:
                t.localPosition = new Vector3(0, 0.7f, 1.74f);
            break;

            case JetFighter.Fighter:
                t.localPosition = new Vector3(0, 0.7f, 25);
            break;

            case JetFighter.Stealth:
                t.localPosition = new Vector3(0, 0.25f, -1.2f);
            break;
        }
    }

    /// <summary>
    /// Picks the nearest enabled enemy from both pools within a squared distance of 150000, about
    /// 387 units. Squared distances are truncated to int: enemies at 90000.7 and 120000 give 90000
    /// and 120000, so the first, about 300 units away, is chosen.
    /// </summary>
    public void LaunchMissile ()
    {

        Transform closestEnemy = null;
        int closestDistanceSqr = 150000;
        Vector3 currentPos = player.position;



        foreach (Enemy e in listEnemy) {
            if (!e.enabled) {
                continue;
            }

            Transform enemy = e.transform;

            Vector3 offset = enemy.position - currentPos;
            int sqrDistance = (int)offset.sqrMagnitude;

            if (sqrDistance < closestDistanceSqr) {
                closestDistanceSqr = sqrDistance;
                closestEnemy = enemy;
            }
        }

        foreach (Enemy e in listEnemy02) {
            if (!e.enabled) {
                continue;
            }

            Transform enemy = e.transform;

            Vector3 offset = enemy.position - currentPos;
            int sqrDistance = (int)offset.sqrMagnitude;

            if (sqrDistance < closestDistanceSqr) {
                closestDistanceSqr = sqrDistance;
                closestEnemy = enemy;
            }
        }
        // With no target, no missile is used and lastMissileFireTime is set to 0; otherwise it
        // records the launch time.
        if (closestEnemy) {
            if (indexMissilePlayer == listMissilePlayer.Length) {
                indexMissilePlayer = 0;
            }
            Missile2 missile = listMissilePlayer[indexMissilePlayer++];
            missile.enabled = true;
            missile.Hit(closestEnemy, player);
            GUIManager.instance.lastMissileFireTime = Time.time;
        } else {
            GUIManager.instance.lastMissileFireTime = 0f;
        }
    }

    /// <summary>
    /// Enemy missiles always target player, launched from the given enemy, cycling through 6 slots.
    /// </summary>
    public void LaunchMissile (Transform parentEnemy)
    {

        if (indexMissileEnemy == listMissileEnemy.Length) {
            indexMissileEnemy = 0;
        }

        Missile2 missile = listMissileEnemy[indexMissileEnemy++];
        missile.enabled = true;
        missile.Hit(player, parentEnemy);
    }


    /// <summary>
    /// Stops the pooled blast if it is still playing from an earlier use, so Play restarts it at
    /// the new position. The coroutine then stops the enemy and hides the blast after one second.
    /// </summary>
    public void BlastPlane (Enemy blastingPlane)
    {

        if (indexBlast == listBlast.Length) {
            indexBlast = 0;
        }

        ParticleSystem p = listBlast[indexBlast++];
        if (p.isPlaying) {
            p.Stop();
        }
        AudioManager.instance.PlayEffect(SoundEffect.Explosion);
        Transform t = p.transform;

        Vector3 pos = blastingPlane.transform.position;
        switch (blastingPlane.fighter) {
            case JetFighter.F16A:
                pos.y += 1;
                pos.z -= 6f;
            break;
            case JetFighter.M346:
                pos.y += 1;
                pos.z -= 8f;
            break;
        }
        t.position = pos;
        p.gameObject.SetActive(true);
        p.Play();
        StartCoroutine(RestoreBlastEffect(p, blastingPlane));
    }

    /// <summary>
    /// Player version: offsets by fighter type, and the blast stays active until OnGameStopped
    /// deactivates all blasts.
    /// </summary>
    public void BlastPlane (JetFighter fighter)
    {

        if (indexBlast == listBlast.Length) {
            indexBlast = 0;
        }
        AudioManager.instance.ExplodePlane();
        ParticleSystem p = listBlast[indexBlast++];
        if (p.isPlaying) {
            p.Stop();
        }
        Transform t = p.transform;

        Vector3 pos = player.position;
        switch (fighter) {
            case JetFighter.Bomber:
                pos.z -= 5f;
            break;
            case JetFighter.Fighter:
                pos.z -= 14.5f;
            break;
            case JetFighter.Stealth:
                pos.z -= 3.9f;
            break;
        }

        t.position = pos;
        p.gameObject.SetActive(true);
        p.Play();
    }

    /// <summary>
    /// Calls enemy.Stop at once, then after one second parks the blast at z 600 and deactivates it.
    /// </summary>
    IEnumerator RestoreBlastEffect (ParticleSystem blast, Enemy enemy)
    {
        enemy.Stop();
        yield return new WaitForSeconds(1f);
        blast.transform.position = new Vector3(0, 0, 600);
        blast.gameObject.SetActive(false);
    }


    public void RestoreEffect (Transform effect)
    {
        // Unity's bool conversion also returns here for a destroyed object.
        if (!effect) {
            return;
        }
        effect.parent = particleCache;
        effect.localPosition = Vector3.zero;
        effect.gameObject.SetActive(false);
    }


    void OnGameStarted ()
    {
        gamePaused = false;
        // Started by name so StopCoroutine with the same string can halt it.
        StartCoroutine("SpawnEnemy");
    }

    /// <summary>
    /// Rewinds the pool indexes and hides every burn and blast effect.
    /// </summary>
    void OnGameStopped ()
    {
        indexBulletPlayer = 0;
        indexBulletEnemy = 0;
        indexEnemy = 0;
        indexMissilePlayer = 0;
        indexParticle = 0;
        gamePaused = true;
        indexBlast = 0;
        StopCoroutine("SpawnEnemy");

        foreach (GameObject go in listParts) {
            go.SetActive(false);
        }

        foreach (ParticleSystem p in listBlast) {
            p.gameObject.SetActive(false);
        }
    }

    void OnGamePause (bool pause)
    {

        // A repeated pause or resume is ignored, which keeps a second spawn loop from starting.
        if (pause == gamePaused) {
            return;
        }

        gamePaused = pause;

        if (gamePaused) {
            StopCoroutine("SpawnEnemy");
        } else {
            StartCoroutine("SpawnEnemy");
        }
    }

    IEnumerator SpawnEnemy ()
    {
        if (!gamePaused) {
            Enemy currentEnemy = null;
            // Random.Range with ints excludes the upper bound, so this yields 0 to 3 and one spawn
            // in four uses listEnemy02.
            int enemyType = Random.Range(0, 4);
            if (enemyType == 0) {
                if (indexEnemy02 == listEnemy02.Length) {
                    indexEnemy02 = 0;
                }
                currentEnemy = listEnemy02[indexEnemy02++];
            } else {
                if (indexEnemy == listEnemy.Length) {
                    indexEnemy = 0;
                }
                currentEnemy = listEnemy[indexEnemy++];
            }
            currentEnemy.enabled = true;
            currentEnemy.Spawn();

            // Each level range also excludes its upper bound: level 0 waits 4 or 5 seconds, level
            // 3 waits 1 or 2, and other levels keep 4.
            float nextInterval = 4;
            switch(level)
            {
                case 0:
                    nextInterval = Random.Range(4,6);
                break;
                case 1:
                    nextInterval = Random.Range(3,5);
                break;
                case 2:
                    nextInterval = Random.Range(2,4);
                break;
                case 3:
                    nextInterval = Random.Range(1,3);
                break;
            }
            yield return new WaitForSeconds(nextInterval);

            // Each cycle starts a new copy by name instead of looping, so
            // StopCoroutine("SpawnEnemy") stops the pending wait.
            StartCoroutine("SpawnEnemy");
        } else {
            yield break;
        }
    }
}
