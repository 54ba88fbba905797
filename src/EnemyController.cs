/*
 * An enemy's AI, run each frame from Update. Out of ammo it reloads. Otherwise it fires on a timer
 * and takes one of three courses: running from goal to goal, looping patrol points, or standing to
 * shoot after PlayerReached. Start caches its components, points each child EnemyBone at its
 * TargetScript and raises damage to 2 past level 4. EnemyHurt briefly halts the agent and
 * afterwards resumes its current goal. EnemyDead turns off the animator, collider and agent and
 * sinks the body before destroying it.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour 
{
	public float followDistance = 1;
	public float fieldOfViewAngle = 10;

	public bool playerInSight; //lets the enemy know player is in view

	public float damage = 1.0f; //damage per bullet
	public float range = 100; //range for bullet

	public float fireRate = 90;
	public float movementRate = 1;

	public int maxAmmo = 50;
	public int impactForce = 10;

	public float reloadTime = 1;

	//If enemy is set to patrol or loot area
	public bool isLooting;
	public bool isPatroling;

	//If enemy has reached player
	private bool playerReached;

	//Class Scripts
	public Transform[] goal;
	public Transform[] patrolPoint;

	[Header("Shooting")]
	public Transform bulletEmitter;
	public GameObject muzzelFlash;

	//isHit : hit by player weapon
	private bool follow;
	private bool isReloading;
	private bool isRunning;
	private bool isHit;
	private bool isFiring;
	private bool isReached;
	private bool isShooting;
	private bool isSinking;
	private bool isDead;
	private bool isPaused;

	private int currentDestination;
	private int currentAmmo;
	private int random;

	private Vector3 lastAgentVelocity;

	private float dist;
	private float delayInMovement;
	private float delayInFire;
	private float sinkSpeed = 1.5f;

	private System.Random rnd = new System.Random(); 

	private NavMeshAgent navAgent;

	private Animator anim;
	private AudioSource audioSrc;
	private PlayerHealth playerHealth;
	private GameObject player;

	private SphereCollider col;

	private Animator playerAnim;

	[Header("Sound")]
	public AudioClip deathSound;
	public AudioClip playerHurt;

	//reference to instance of script
	private GameManager gameManager;

	private EnemyBone[] joints;

	private void Start() 
	{
		gameManager = GameManager.instance;

		navAgent = GetComponent<NavMeshAgent> ();

		col = GetComponent<SphereCollider> ();

		anim = GetComponent<Animator>();

		audioSrc = GetComponent<AudioSource> ();

		joints = GetComponentsInChildren<EnemyBone> ();

		player = gameManager.Player; 
		playerHealth = player.GetComponent<PlayerHealth> ();

		currentAmmo = maxAmmo;

		SetEnemyBones ();

		// Overrides whatever damage was set in the inspector.
		if (DataManager.instance.CurrentLevel > 4) 
		{
			damage = 2;
		}
	}

	private void SetEnemyBones()
	{
		//set bones for enemy
		foreach (EnemyBone enemyBone in joints) 
		{
			enemyBone.myParent = GetComponent<TargetScript> ();
		}
	}

	private void Update() 
	{
		// Placed before the isDead return so the body keeps sinking after death.
		if (isSinking)
			transform.position -= Vector3.up * sinkSpeed * Time.deltaTime;

		if (isDead)
			return;

		if (isReloading) 
		{
			return;	
		}	

		// The coroutine sets isReloading before its first yield, so the check above stops any
		// second Reload from starting.
		if (currentAmmo <= 0) 
		{
			StartCoroutine (Reload ());
			return;
		}

		if (playerHealth.IsDead) 
		{
			anim.SetBool ("isRunning", false);
			anim.SetBool ("isReloading", false);
		} 
		else 
		{
			CheckForShoot ();

			if (!isLooting && !isPatroling) 
			{
				if (playerInSight)
				{
					// Movement waits 1 / movementRate between goals, so this lengthens the pause
					// from 1 second at the default to 10 seconds.
					if (movementRate != 0.1f) 
					{
						movementRate = 0.1f;
					}
				}
				Movement(); 
				DestinationCheck();

			} 
			else if (isPatroling && playerReached == false) 
			{
				Patrol ();

			} 
			else if (playerReached) 
			{
				anim.SetTrigger ("idle"); 
				// Targeting its own position holds the agent in place.
				navAgent.SetDestination (transform.position);
				isReached = true;
				isRunning = false;
				isShooting = true;
				FacePlayer ();
			}
		}
	}

	public void EnemyHurt()
	{
		//Enemy Sounds
		if (!audioSrc.isPlaying) 
		{
			audioSrc.PlayOneShot (playerHurt);
		}

		// A second hit during the reaction still plays the hurt sound but does not restart the
		// reaction.
		if (isHit)
			return;

		anim.SetInteger ("hit", 2); 
		isHit = true; 

		navAgent.SetDestination (transform.position);

		StartCoroutine (EnemyHit ());
	}

	public void EnemyDead()
	{
		audioSrc.PlayOneShot (deathSound);

		isDead = true;

		anim.enabled = false;
		col.enabled = false;
		navAgent.enabled = false;

		StartCoroutine (StartSinking ());
	}

	public void PlayerReached()
	{
		playerReached = true;
		anim.SetTrigger ("get_active");
		isShooting = true;
	}

	private void Patrol()
	{
		if (isDead || patrolPoint == null)
			return;

		if (!navAgent.hasPath)
		{
			// Wraps to the first point so the patrol loops.
			if (currentDestination >= patrolPoint.Length) 
			{
				currentDestination = 0;
			}

			navAgent.SetDestination (patrolPoint [currentDestination].position);
			currentDestination++;
		}
	}

	private void Movement()
	{
		if (playerHealth.IsDead || isHit)
			return;

		// isReached comes from DestinationCheck, and the next goal is only taken once the movement
		// delay has passed.
		if (isReached && (Time.time >= delayInMovement))
		{
			delayInMovement = Time.time+ 1 / movementRate;

			isRunning = true;
			isReached = false;

			anim.SetBool("isRunning", isRunning);

			UpdateDestination ();
		}
	}

	private void CheckForShoot()
	{
		if (isShooting && (Time.time >= delayInFire)) 
		{
			// With the default fireRate of 90 the gap is about 0.011 seconds, so at usual frame
			// rates it tries once per frame.
			delayInFire = Time.time + 1 / fireRate;
			Shoot ();
		}	
	}

	private void DestinationCheck()
	{
		if (isDead)
			return;

		// Having no path counts as arrived: the enemy stops, faces the player and shoots if the
		// player was seen.
		if (!navAgent.hasPath)
		{
			isReached = true;
			isRunning = false;

			anim.SetBool ("isRunning", isRunning);

			if (playerInSight) 
			{
				isShooting = true;
			}

			FacePlayer ();

		} 
		else 
		{
			anim.SetBool ("isRunning", true);

			// Any leg of running marks the player as seen, so the enemy shoots on every arrival
			// after its first move.
			playerInSight = true;
			isRunning = true;
			isReached = false;
		}
	}

	private void FacePlayer()
	{
		//looks at player when reaches current goal
		Vector3 direction = player.transform.position;
		direction.y = transform.position.y;
		transform.LookAt (direction);
	}

	private void FaceDestination()
	{
		Vector3 direction = goal [currentDestination].position;
		direction.y = transform.position.y;
		transform.LookAt (direction);
	}

	//For dead coroutine sinking into ground
	IEnumerator StartSinking()
	{
		// Lies for 2 seconds, then sinks for 1 second at 1.5 units per second before being
		// destroyed.
		yield return new WaitForSeconds (2);

		isSinking = true;
		Destroy (gameObject, 1);
	}

	void UpdateDestination()
	{
		transform.LookAt (goal [currentDestination]);

		anim.SetBool("isRunning", true);

		navAgent.destination = goal [currentDestination].position;
		currentDestination++;

		// Wraps so the enemy cycles through its goals.
		if (currentDestination >= goal.Length) 
		{
			currentDestination = 0;
		}
	}

	IEnumerator Reload()
	{
		isReloading = true;
		anim.SetBool("isReloading", isReloading);
		yield return new WaitForSeconds (reloadTime);

		isReloading = false;
		anim.SetBool("isReloading", isReloading);
		currentAmmo = maxAmmo;
	}

	IEnumerator EnemyHit()
	{
		yield return new WaitForSeconds (0.51f);

		isHit = false;

		// UpdateDestination has already moved currentDestination past the goal being run to; a
		// dead enemy's agent is off.
		if (navAgent != null && !isDead && currentDestination < goal.Length)
		{
			// Goes back one index: with 3 goals and currentDestination wrapped to 0, (0 + 3 - 1) %
			// 3 = 2, the last goal.
			navAgent.SetDestination (goal [(currentDestination + goal.Length - 1) % goal.Length].position);
		}
	}

	void AddRandomOffset()
	{
		// Next(1, 4) gives 1 to 3. 1 and 3 turn the emitter 5 degrees either way, and 2 leaves it
		// unchanged.
		random = rnd.Next (1, 4);
		switch (random) 
		{
		case 1:
			bulletEmitter.rotation *= Quaternion.Euler (0, 5, 0);
			break;
		case 3:
			bulletEmitter.rotation *= Quaternion.Euler (0, -5, 0);
			break;
		}
	}

	private void Shoot()
	{
		if (isRunning)
			return;

		RaycastHit hit;		
		// The ray starts one unit up along transform.up and runs forward up to range.
		if (Physics.Raycast(transform.position + transform.up, transform.forward, out hit, range)) 
		{
			// A looting enemy treats any surface it hits as a target.
			if (hit.transform.tag == "Player" || isLooting) 
			{
				ClearToShoot ();

				// Next(8, 11) gives 8 to 10, so volume and pitch each land between 0.8 and 1.0.
				random = rnd.Next(8,11);
				audioSrc.volume = (float)random/10;

				random = rnd.Next(8, 11);
				audioSrc.pitch = ((float)random/10);

				audioSrc.Play();

				if (playerHealth != null)
				{
					// Next(1, 3) gives 1 or 2, so half of the shots that reach the player deal
					// damage, whether or not ClearToShoot emitted a bullet.
					random = rnd.Next(1, 3);
					if (random == 2)
					{
						playerHealth.TakeDamage (damage);
					}
				}
			}
		}
	}

	private void ClearToShoot()
	{
		anim.SetTrigger ("shoot");

		// Only once layer 0 is in a state tagged Shoot are a bullet, a round of ammo and the
		// muzzle flash used; otherwise the trigger is just queued.
		if (anim.GetCurrentAnimatorStateInfo (0).IsTag ("Shoot"))
		{
			anim.SetInteger ("hit", 0);
			BulletEmitter.instance.EmitBullet (bulletEmitter);

		} else 
		{
			return;
		}

		currentAmmo--;
		muzzelFlash.GetComponent<ParticleSystem> ().Play ();


	}
}
