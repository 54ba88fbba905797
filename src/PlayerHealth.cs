using UnityEngine;

/// <summary>
/// The player's health: hits lower it and the health bar; at zero the level manager is told once
/// that the player died.
/// </summary>
public class PlayerHealth : MonoBehaviour {

    public static PlayerHealth instance;

    public float health = 100f;

    bool isDead;

    public bool IsDead {
        get {
            return isDead;
        }
    }

    public float CurrentPlayerHealth {
        get {
            return health;
        }
    }

    void Awake () {
        instance = this;
    }

    public void TakeDamage(float damage) {
        if(isDead)
            return;

        health -= damage;
        GameUIManager.instance.HealthBarUpdate(health);

        if(health <= 0) {
            isDead = true;
            LevelManager.instance.PlayerDead();
        }
    }
}
