/*
 * A civilian either stays put when tied to a chair or walks its waypoints with a NavMeshAgent. It
 * plays its help clip once, when it heads for the waypoint marked as in camera view, or one second
 * after Start when that mark is -1. CivilianDead, called from outside, stops all movement updates,
 * plays the death clip and fires the dead animation.
 */
using UnityEngine;
using UnityEngine.AI;
public class CivilianController : MonoBehaviour 
{
	[SerializeField]
	private bool tiedToChair;

	[SerializeField]
	private int inCameraViewWaypoint;

	[SerializeField]
	private Transform[] waypoint;

	[SerializeField]
	private AudioClip civilianHelpAudio;

	[SerializeField]
	private AudioClip civilianDeadAudio;

	private bool isVisible;
	private bool isDead;

	private NavMeshAgent navAgent;
	private Animator animator;
	private AudioSource audioSrc;
	private int currenWaypoint;

	private void Start()
	{
		navAgent = GetComponent<NavMeshAgent> ();
		animator = GetComponent<Animator> ();
		audioSrc = GetComponent<AudioSource> ();

		if (!tiedToChair)
		{
			navAgent.SetDestination (waypoint [currenWaypoint].position);
			currenWaypoint++;
		}

		if (inCameraViewWaypoint == -1) 
		{
			Invoke ("SayHelpMe", 1);	
		}
	}

	private void Update()
	{
		if (isDead)
			return;

		//if chair tied navAgents do not work
		if (!tiedToChair) 
		{
			if (currenWaypoint < waypoint.Length) 
			{			
				// Arrival within 1 unit, or having no path, sends the civilian on. After the last
				// index it stays at the final waypoint.
				if (!navAgent.hasPath || navAgent.remainingDistance < 1) 
				{
					navAgent.SetDestination (waypoint [currenWaypoint].position);
					// Checked before the increment, so a mark of 2 plays the clip as the walk to
					// waypoint[2] begins.
					IsInCameraView ();
					currenWaypoint++;
				}
			}
		}
	} 

	public void CivilianDead()
	{
		isDead = true;

		audioSrc.PlayOneShot (civilianDeadAudio);

		animator.SetTrigger ("dead");
	}

	private void SayHelpMe()
	{
		audioSrc.PlayOneShot (civilianHelpAudio);

		isVisible = true;
	}

	private void IsInCameraView()
	{
		if (!isVisible && currenWaypoint >= inCameraViewWaypoint) 
		{
			audioSrc.PlayOneShot (civilianHelpAudio);

			isVisible = true;
		}
	}
}
