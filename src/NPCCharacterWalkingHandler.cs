using UnityEngine;

/// <summary>
/// Calls callBackMethode on callBackObject once the object's agent arrives at its destination,
/// once for each destination.
/// </summary>
public class NPCCharacterWalkingHandler : MonoBehaviour {

	public MonoBehaviour callBackObject;
	public string callBackMethode = string.Empty;
	public float callBackDelay;

	private bool isArrivalReported;
	private Vector3 reportedDestination;

	void Update()
	{
		NavMeshAgent agent = GetComponent<NavMeshAgent>();
		if (agent == null || !agent.enabled || !agent.hasPath || agent.pathPending || callBackObject == null)
		{
			return;
		}
		if (isArrivalReported && agent.destination == reportedDestination)
		{
			return;
		}
		if (agent.remainingDistance <= agent.stoppingDistance + 0.1f)
		{
			isArrivalReported = true;
			reportedDestination = agent.destination;
			callBackObject.Invoke(callBackMethode, callBackDelay);
		}
	}
}
