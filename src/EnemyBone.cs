using UnityEngine;

/// <summary>
/// A hit box of an enemy's body; EnemyController sets myParent so that a shot finds the enemy.
/// </summary>
public class EnemyBone : MonoBehaviour {

    public TargetScript myParent;

    public TargetScript Parent() {
        return myParent;
    }
}
