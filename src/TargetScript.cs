/*
 * Tracks an enemy's health and switches it from animated to ragdoll physics on death. Start caches
 * all child rigidbodies and colliders and makes the bodies kinematic. When TakeDamage brings
 * health to zero or below, Die reports the kill to LevelManager and EnemyController, then
 * ActivateRagdoll pushes the body stored by HitRigidBody away from the camera. HitRigidBody
 * therefore has to be called before the fatal hit so that hitRb is set.
 */
using UnityEngine;

public class TargetScript : MonoBehaviour {

    LevelManager levelManager;

    EnemyController enemyController;

    Rigidbody[] rigidbodies;
    Collider[] colliders;

    Rigidbody hitRb;
    Vector3 hitPoint;

    public float health = 50f;
    bool dead = false;
    int impactForce = 60;

    public bool IsDead
    {
        get { return dead; }
    }

    void Start()
    {
        levelManager = LevelManager.instance;

        enemyController = transform.GetComponent<EnemyController>();

        rigidbodies = GetComponentsInChildren<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();
        SetRigidbodiesKinematic(true);
    }

    public void SetCollidersEnable(bool state)
    {
        foreach (Collider col in colliders)
        {
            col.enabled = state;
        }
    }

    public void SetRigidbodiesKinematic(bool kinametic)
    {
        foreach (Rigidbody rb in rigidbodies)
        {
            rb.isKinematic = kinametic;
        }
    }

    public void TakeDamage(float damage)
    {
        // Once dead, further hits are ignored, so the kill is reported once.
        if (dead)
            return;

        enemyController.EnemyHurt();

        health -= damage;
        if (health <= 0)
        {
            Die();
            ActivateRagdoll();
            dead = true;
        }
    }

    public void HitRigidBody(Rigidbody rb, Vector3 hitPoint)
    {
        this.hitRb = rb;
        this.hitPoint = hitPoint;
    }

    void ActivateRagdoll()
    {
        SetRigidbodiesKinematic(false);

        // Applies an impulse of 60 along the direction from the camera to the hit point.
        hitRb.AddForce((hitPoint - Camera.main.transform.position).normalized * impactForce, ForceMode.Impulse);
    }

    void Die()
    {
        levelManager.TargetDown();
        dead = true;
        SetCollidersEnable(true);
        SetRigidbodiesKinematic(false);
        enemyController.EnemyDead();
    }  
}
