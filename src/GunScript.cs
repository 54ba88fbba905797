/*
 * Runs the player's weapon. Each frame it casts a ray from the parent camera transform against the
 * Target layer to set the crosshair, and on each physics step it fires at fireRate while
 * IsShooting is held. A shot spends ammo, plays effects and, by the tag of what the ray hit,
 * damages an enemy, the boss or a bomb, or kills a civilian. Reloading is a timed coroutine that
 * refills the clip, and Update starts it once the clip is empty. When the level status is
 * Complete, shooting stops and the crosshair and animator flags are cleared.
 */
using System;
using System.Collections;
using UnityEngine;

public class GunScript : MonoBehaviour {
    //Singleton instance
    public static GunScript instance;

    //Variable related to the damage of the gun
    public float damage = 10f;
    public float range = 100f;
    public float fireRate = 15f;
    public int maxAmmo = 50;
    public int impactForce = 10;
    public float reloadTime = 1f;

    [Header("sound clip")]
    public AudioClip shootSound;
    public AudioClip reloadSound;
    public GameObject muzzelFlash;
    /// <summary>
    /// The gun's parent transform; both raycasts start at its position and follow its forward
    /// direction.
    /// </summary>
    private Transform fpsCamera;

    //Get Components
    private AudioSource audioSrc;
    private Animator animator;
    private GameUIManager gameUIManager;
    private LevelManager levelManager;

    //Private Variables
    private int headshot;
    private int currentAmmo;
    /// <summary>
    /// Both raycasts hit only colliders on the Target layer, and tags then tell body, head, boss,
    /// civilian and bomb apart.
    /// </summary>
    private int layer_mask;
    /// <summary>
    /// Earliest Time.time at which FixedUpdate may fire again.
    /// </summary>
    private float delayInFire;
    private bool isReloading;
    private bool isShooting;
    private bool isRunning;
    private bool wait = false;

    //Strings
    const string targetString = "Target";
    const string headString = "Head";
    const string bossString = "Boss";
    const string bossHeadString = "Boss_Head";
    const string civilianString = "Civilian";
    const string bombString = "Bomb";

    //Hit structs
    RaycastHit shooting_hit, hit;

    //Temp Variables
    GameObject tempObj;

    public bool IsReloading {
        get {
            return isReloading;
        }

    }

    public bool IsShooting {
        get {
            return isShooting;
        }
        set {
            isShooting = value;
        }
    }

    public bool IsRunning {
        get {
            return isRunning;
        }
        set {
            isRunning = value;
        }
    }

    public int TotalHeadshot
    {
        get
        {
            return headshot;
        }
    }

    void Awake () {
        //setting the instance
        instance = this;

        //Layer mask for the enemy
        layer_mask = LayerMask.GetMask(targetString);
    }

    // Use this for initialization
    void Start () {
        //Setting references
        audioSrc = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        gameUIManager = GameUIManager.instance;
        levelManager = LevelManager.instance;

        //Camera transform
        fpsCamera = transform.parent;

        //Setting current ammo
        currentAmmo = maxAmmo;

    }

    /// <summary>
    /// Deactivating the GameObject stops its coroutines, so clearing the flag keeps an interrupted
    /// reload from blocking the gun forever.
    /// </summary>
    private void OnEnable() {
        instance = this;
        isReloading = false;
    }

    // Update is called once per frame
    void Update () {
        if(LevelManager.instance.CurrentLevelStatus == LevelStatus.Complete) {
            gameUIManager.EnemyInSight(false, false);
            gameUIManager.Shooting(false);
            animator.SetBool(anim_shooting, false);
            animator.SetBool(anim_reloading, false);
            animator.SetBool(anim_running, false);
            return;
        }

        PlayerSight();

        // While reloading, the empty-clip check is skipped.
        if(isReloading)
            return;

        if(currentAmmo <= 0) {
            ReloadGun();
            return;
        }
    }

    void FixedUpdate() {
        // A completed level takes no more shots.
        if(LevelManager.instance.CurrentLevelStatus == LevelStatus.Complete)
            return;

        // Example: a fireRate of 15 allows the next shot 1/15, about 0.067s, later. The check runs
        // only on fixed steps, so the real rate is also bounded by the physics step.
        if(isShooting && Time.time >= delayInFire) {
            
            delayInFire = Time.time + 1f / fireRate;
            Shoot();
        }

        // The indicator and the animator follow the held button even on steps when no shot is
        // fired.
        gameUIManager.Shooting(isShooting);
        animator.SetBool(anim_shooting, isShooting);
    }



    void PlayerSight() {
        if(Physics.Raycast(fpsCamera.position,fpsCamera.forward,out hit,range,layer_mask)) {
            // Body-type tags show the normal crosshair, and head-type tags and bombs the head
            // crosshair. A hit with any other tag leaves the crosshair as it was.
            if(hit.transform.tag == targetString || hit.transform.tag == civilianString || hit.transform.tag == bossString) {
                gameUIManager.EnemyInSight(true,false);
            }
            else if(hit.transform.tag == headString || hit.transform.tag == bombString || hit.transform.tag == bossHeadString) {
                gameUIManager.EnemyInSight(true,true);
            }
        }
        else {
            gameUIManager.EnemyInSight(false,false);
        }

    }

    public void PlayerRunning(bool state) {
        IsRunning = state;
        animator.SetBool(anim_running, state);
    }

    public void ReloadGun() {
        if(isReloading)
            return;
        gameUIManager.Shooting(false);
        StartCoroutine(Reload());
    }

    IEnumerator Reload() {
        animator.SetBool(anim_reloading,true);
        isReloading = true;
        audioSrc.PlayOneShot(reloadSound);
        yield return new WaitForSeconds(reloadTime);
        isReloading = false;
        animator.SetBool(anim_reloading, false);
        currentAmmo = maxAmmo;
        UpdateClipSizeText();
    }
    void UpdateClipSizeText() {
        gameUIManager.UpdateClipSize(currentAmmo);
    }
    
    /// <summary>
    /// Running or reloading blocks the shot before any ammo is spent.
    /// </summary>
    void Shoot() {
        if(IsRunning || IsReloading) {
            gameUIManager.Shooting(false);
            return;
        }

        
        // Ammo can reach 0 here, and Update then starts the reload on the next frame.
        currentAmmo--;
        UpdateClipSizeText();
        gameUIManager.Shooting(true);
        muzzelFlash.GetComponent<ParticleSystem>().Play();
        animator.SetBool(anim_shooting, true);
        TargetScript target = null;
        BossController boss = null;
        if (Physics.Raycast(fpsCamera.position, fpsCamera.forward, out shooting_hit, range,layer_mask)) {
            if(shooting_hit.transform.tag.Equals(targetString) || shooting_hit.transform.tag.Equals(headString)) {
                // The hit bone's EnemyBone gives the TargetScript that owns it, and a missing or
                // dead target ends the shot here.
                target = shooting_hit.transform.GetComponent<EnemyBone>().Parent();

                if(target == null)
                    return;
                if(target.IsDead)
                    return;
                
                if(shooting_hit.rigidbody != null) {
                    target.HitRigidBody(shooting_hit.rigidbody, shooting_hit.point);
                }

                if(shooting_hit.transform.tag.Equals(targetString)) {
                    try {
                        gameUIManager.CreateFloatingText("+" + damage.ToString() + " Damage", hit.transform.position);
                    }
                    catch(Exception) {
                    }
                    target.TakeDamage(damage);
                }

                else if(shooting_hit.transform.tag.Equals(headString)) {
                    try {
                        gameUIManager.CreateFloatingText("+" + 100 + " Damage", hit.transform.position);
                    }
                    catch(Exception) {
                    }
                    gameUIManager.HeadshotMedal();
                    headshot++;
                    // A head hit deals the target's whole health, adds to TotalHeadshot and shows
                    // the UI medal.
                    target.TakeDamage(target.health);
                }
            }
            else if(shooting_hit.transform.tag.Equals(bossString) || shooting_hit.transform.tag.Equals(bossHeadString)) {
                boss = BossController.instance;
                if(boss == null)
                    return;
                if(boss.IsDead)
                    return;
                
                if(shooting_hit.transform.tag.Equals(bossString)) {
                    try {
                        gameUIManager.CreateFloatingText("+" + damage + " Damage", hit.transform.position);
                    }
                    catch(Exception) {
                    }
                    boss.EnemyHurt(damage);
                }
                else if(shooting_hit.transform.tag.Equals(bossHeadString)) {
                    try {
                        gameUIManager.CreateFloatingText("+" + 100 + " Damage", hit.transform.position);
                    }
                    catch(Exception) {
                    }
                    gameUIManager.HeadshotMedal();
                    headshot++;
                    // The boss takes double damage on its head, for example 20 with the default
                    // damage of 10, rather than being killed outright.
                    boss.EnemyHurt(damage*2);
                }
            }
            else if(shooting_hit.transform.tag.Equals(civilianString)) {
                // LevelManager fails the level about a second after a civilian is shot.
                shooting_hit.transform.GetComponent<CivilianController>().CivilianDead();
                levelManager.KillCivilian();
            }
            else if(shooting_hit.transform.tag.Equals(bombString)) {
                shooting_hit.transform.GetComponent<BombController>().BombDamage(damage);
            }
        }
        audioSrc.PlayOneShot(shootSound);
    }

    //Animator parameters
    static readonly int anim_shooting = Animator.StringToHash("isShooting");
    static readonly int anim_reloading = Animator.StringToHash("isReloading");
    static readonly int anim_running = Animator.StringToHash("isRunning");
}
