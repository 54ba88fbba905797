/*
 * The first time the player enters this trigger, it activates noOfTargets targets through
 * LevelManager, then disables its box collider and sets isActive so it cannot fire again.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour {

    public int noOfTargets;

    LevelManager levelManager;

    GameObject player;

    public bool isActive;

	void Start ()
    {
        player = GameManager.instance.Player;
        levelManager = LevelManager.instance;
	}
	
	void OnTriggerEnter(Collider other)
    {
        if (isActive)
            return;

        if (other.gameObject == player)
        {
            print("player collided");
            levelManager.ActivateTargets(noOfTargets);
            GetComponent<BoxCollider>().enabled = false;
            isActive = true;
        }
    }
}
