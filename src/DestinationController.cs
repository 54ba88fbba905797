/*
 * Walks the player's NavMeshAgent through the goal transforms one stop at a time.
 * UpdateDestination starts each leg: it asks LevelManager to activate civilians for that index,
 * enables the goal's TriggerScript and sets the agent's destination. While the agent moves, Update
 * turns toward the matching lookAt point, bobs the head, plays footsteps and locks mouse look. On
 * arrival it restores look and stops the running animation. Once arrived, a LevelManager status of
 * Clear is switched to WaveClear and the next leg begins.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.ImageEffects; 
using UnityStandardAssets.Characters.FirstPerson;

public class DestinationController : MonoBehaviour 
{
	public bool bossMode;

	public float
	speed = 0.1f;

	private float movementRate = 0.25f;

	[SerializeField]
	private int waypointToActivateTargets;

	private int currentDestination;
	private float verticalInput;

	//Classes
	private LevelManager levelManager;
	private GunScript gunScript;

	private CameraMotionBlur motionBlur;
	private NavMeshAgent agent;

	private bool reachedDestination;

	private float delayInMovement;

	public Transform[] goal;
	public Transform[] lookAt;

	public FirstPersonController fpsController;

	public static DestinationController instance;

	private void Start() 
	{
		instance = this;

		levelManager = LevelManager.instance; 

		motionBlur = Camera.main.GetComponent<CameraMotionBlur> ();
		agent = GetComponent<NavMeshAgent> ();
		gunScript = GunScript.instance;
	}

	private void Update() 
	{
		// Stays 0 until the first UpdateDestination call, which keeps lookAt[currentDestination -
		// 1] from being read at index -1.
		if (currentDestination > 0) 
		{
			MovementCheck ();
		}
		CheckForNextStop ();
	}

	private void CheckForNextStop()
	{
		if (!reachedDestination)
			return;

		if (levelManager.CurrentLevelStatus == LevelStatus.Clear)
		{
			// Switching away from Clear before advancing stops the same status from advancing a
			// second goal on the next frame.
			levelManager.CurrentLevelStatus = LevelStatus.WaveClear;
			UpdateDestination ();
		}
	}

	private void MovementCheck()
	{
		if (agent.remainingDistance <= agent.stoppingDistance) 
		{
			// Within stopping distance is not enough. The agent must also have no path or a
			// near-zero velocity.
			if (!agent.hasPath || Mathf.Abs (agent.velocity.sqrMagnitude) < float.Epsilon) 
			{
				FaceTarget (lookAt [currentDestination - 1].position);

				reachedDestination = true;
				fpsController.CanLook (true);

				gunScript.PlayerRunning (false);
			}
		} 
		else 
		{
			FaceTarget (lookAt [currentDestination - 1].position);			
			fpsController.DoHeadBob (); 

			gunScript.PlayerRunning (true);

			fpsController. FootstepAudio (agent.speed);
			fpsController.CanLook (false); //Disable FPs headMovement

			reachedDestination = false;
		}
	}

	private void FaceTarget(Vector3 destination)
	{
		Vector3 lookPos = destination - transform.position;
		lookPos.y = 0;
		Quaternion rotation = Quaternion.LookRotation(lookPos);
		// Turns a fraction of the remaining angle each frame; at 60 fps that is 3/60, or 5%.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 3);
	}

	public void UpdateDestination()
	{
		//for amount of ways to move
		if (currentDestination < goal.Length) 
		{
			levelManager.CheckAndActivateCivilian (currentDestination);

			reachedDestination = false;

			goal [currentDestination].gameObject.GetComponent<TriggerScript> ().enabled = true;

			agent.destination = goal [currentDestination].position;

			// Incremented after use, so lookAt[currentDestination - 1] pairs with the goal being
			// walked to. After the last goal, further calls do nothing.
			currentDestination++;
		}
	}
}


/*
 * 
 * Script to control movement of player between waypoints
 * In charge of FPS CameraController
 * 
 */
