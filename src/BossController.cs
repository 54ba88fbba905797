/*
 * Drives a boss enemy: Start runs a four-second taunt cutscene that hides the player, and only
 * when it ends does Update begin chasing the player with the NavMeshAgent while farther than
 * followDistance, or stopping, facing them and firing at up to fireRate shots per second once
 * within it. Each shot raycasts forward and, on any hit, triggers the fire animation, a pooled
 * bullet and player damage. EnemyHurt lowers health, plays a one-second hit reaction that pauses
 * chasing and shooting, moves DestinationController on at low health, and at zero marks the boss
 * dead and tells the LevelManager.
 */
using UnityEngine;
using System.Collections;
using System;

public class BossController : MonoBehaviour
{

    public static BossController instance;
    public float followDistance = 5.0f;
    private float damage = 1f;
    public float range = 100.0f;
    /// <summary>
    /// Shots per second: the gap between shots is 1 / 3, about 0.33 seconds.
    /// </summary>
    private float fireRate = 3f;
    public float movementRate = 1f;
    public GameObject dualController;
    public GameObject cameraFlyThrough;
    public GameObject canvas;
    private static readonly int anim_walking = Animator.StringToHash("is_walking");
    private static readonly int anim_die = Animator.StringToHash("die");
    private static readonly int anim_fire = Animator.StringToHash("fire");
    private static readonly int anim_hit = Animator.StringToHash("hit");
    private System.Random rnd = new System.Random();
    /// <summary>
    /// Starts at 400; EnemyHurt compares it with 250, 150 and 0.
    /// </summary>
    private float health = 400f;
    [Header("Sound")]
    public AudioClip deathSound;
    public AudioClip bossHurt;
    public AudioClip bossTaunt;
    [Header("Shooting")]
    public Transform bulletEmitter;
    public GameObject muzzelFlash;
    private float sinkSpeed = 1.5f;
    private GameManager gameManager;
    private UnityEngine.AI.NavMeshAgent navAgent;
    private Animator anim;
    private AudioSource audioSrc;
    private PlayerHealth playerHealth;
    private GameObject player;
    private Animator playerAnim;
    private EnemyBone[] joints;
    private int currentDestination;
    private int currentAmmo;
    private float dist;
    private float delayInFire;
    private bool playerReached;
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
    private bool isTaunt;
    public int maxAmmo = 50;
    public int impactForce = 10;
    public float reloadTime = 2f;
    private SphereCollider col;
    /// <summary>
    /// Both stay false until BossTaunt ends, so Update does nothing during the cutscene.
    /// </summary>
    private bool canShoot = false;
    private bool canFollow = false;
    private int random;
    private Vector3 lastAgentVelocity;

    public bool IsDead
    {
        get
        {
            return isDead;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        gameManager = GameManager.instance;
        navAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        col = GetComponent<SphereCollider>();
        anim = GetComponent<Animator>();
        audioSrc = GetComponent<AudioSource>();
        player = gameManager.Player;
        playerHealth = player.GetComponent<PlayerHealth>();
        currentAmmo = maxAmmo;
        StartCoroutine(BossTaunt());
    }

    // Update is called once per frame
    void Update()
    {
        if (isDead)
            return;

        if (!canFollow)
            return;
        if (isReloading)
            return;
        
        dist = Vector3.Distance(transform.position, player.transform.position);

        if (dist > followDistance)
            follow = true;
        
        else
            follow = false;

        // While follow and isHit are both true neither branch runs, so the agent keeps the
        // standstill destination set in EnemyHurt.
        if (follow && !isHit)
        {
            anim.SetBool(anim_walking, true);
            navAgent.SetDestination(player.transform.position);
            isShooting = false;
        }
        else if (!follow)
        {
            anim.SetBool(anim_walking, false);
            navAgent.SetDestination(transform.position);
            transform.LookAt(player.transform);
            // isShooting stays true across frames until the player moves beyond followDistance
            // again.
            if (canShoot)
                isShooting = true;
        }
        CheckForShoot();
    }

    public void EnemyHurt(float damage)
    {
        health -= damage;
        print("boss health = " + health);
        if (health <= 0)
        {
            isDead = true;
            audioSrc.PlayOneShot(deathSound);
            anim.SetTrigger(anim_die);
            LevelManager.instance.TargetDown();
            return;
        }
        // Both checks run on every hit: a hit taking health from 400 to 240 calls
        // UpdateDestination once, one leaving 100 calls it twice, and each later hit calls it
        // again.
        if (health <= 250)
            DestinationController.instance.UpdateDestination();
        if (health <= 150)
            DestinationController.instance.UpdateDestination();
        

        if (!audioSrc.isPlaying)
        {
            audioSrc.PlayOneShot(bossHurt);
        }

        // During the one-second hit window damage still counts, but no new hit animation or timer
        // starts.
        if (isHit)
            return;

        anim.SetTrigger(anim_hit);
        isHit = true;
        navAgent.SetDestination(transform.position);
        StartCoroutine(EnemyHit());
    }

    public void EnemyDead()
    {
        audioSrc.PlayOneShot(deathSound);
        isDead = true;
        anim.enabled = false;
        col.enabled = false;
        navAgent.enabled = false;
        Destroy(gameObject, 3f);
    }

    private void CheckForShoot()
    {
        // delayInFire starts at 0, so the first check fires at once, then no sooner than every 1 /
        // fireRate seconds.
        if (isShooting && Time.time >= delayInFire) {
            delayInFire = Time.time + 1 / fireRate;
            Shoot();
            print("in check for shoot.");
        }
    }

    IEnumerator EnemyHit()
    {
        
        yield return new WaitForSeconds(1f);
        isHit = false;
    }
    IEnumerator BossTaunt()
    {
        player.SetActive(false);
        cameraFlyThrough.SetActive(true);
        yield return new WaitForSeconds(2f);
        
        canvas.SetActive(true);
        audioSrc.PlayOneShot(bossTaunt);
        yield return new WaitForSeconds(2f);
        
        player.SetActive(true);
        cameraFlyThrough.SetActive(false);
        canvas.SetActive(false);
        canFollow = true;
        canShoot = true;
    }

    private void Shoot()
    {
        print("follow = " + follow);
        // The fire timer has already advanced by here, so a shot skipped for follow or isHit waits
        // for the next slot.
        if (follow || isHit)
            return;

        RaycastHit hit;
        // The ray starts one unit above the pivot along the boss's facing; any collider within
        // range counts, and the player takes damage whichever object was hit.
        if (Physics.Raycast(transform.position + transform.up, transform.forward, out hit, range))
        {
            print("hit tag = " + hit.transform.tag);
            ClearToShoot();
            audioSrc.Play();

            if (playerHealth != null)
                playerHealth.TakeDamage(damage);

        }
    }

    private void ClearToShoot()
    {
        anim.SetTrigger(anim_fire);

        BulletEmitter.instance.EmitBullet(bulletEmitter);

        print("boss shoting.");
        muzzelFlash.GetComponent<ParticleSystem>().Play();
    }

}
