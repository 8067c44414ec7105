/*
 * Moves this object along the nodes of the attached iTweenPath, facing along the path. It can run
 * forward from the first node or backward from the last. Nodes are treated as world positions, so
 * Start forces isLocal off. Every run first snaps the object onto its start node, so the tween
 * always begins at the path's end point. copyCurrentProperties works the other way and writes the
 * object's position into the first node.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathAnimator : AnimationTweenBase
{

	// Use this for initialization
	void Start () 
	{
		if(GetComponent<iTweenPath>()==null)
		{
			// Only logs and carries on; lookAtSecondNode then reads nodes[1], so a path with at
			// least two nodes is required.
			Debug.LogError("No iTween Path attached");
		}
		lookAtSecondNode();
		isLocal=false;
		copyCurrentPropertiesRevesed ();
		if(autoStart)runAnimation();
	}

	[ContextMenu("Look at second node")]
	public void lookAtSecondNode()
	{
		transform.LookAt(GetComponent<iTweenPath>().nodes[1]);
	}
	
	[ContextMenu("runAnimation")]
	public override void runAnimation()
	{
		copyCurrentPropertiesRevesed();
		iTween.MoveTo(gameObject,iTween.Hash("time",time,"delay",delay,"path",
		              GetComponent<iTweenPath>().nodes.ToArray(),"orienttopath",true,"looktime",0.1,
		              "islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,
		              "looptype",loopType));
	}

	public void runAnimationReversed()
	{
		copyCurrentPropertiesRevesedLasr();
		// GetRange copies the list, so Reverse leaves the component's nodes untouched; nodes A, B,
		// C become the path C, B, A.
		List<Vector3> reversedNodesList = GetComponent<iTweenPath> ().nodes.GetRange (0, GetComponent<iTweenPath> ().nodes.Count);
		reversedNodesList.Reverse ();
		iTween.MoveTo(gameObject,iTween.Hash("time",time,"delay",delay,"path",
		              reversedNodesList.ToArray(),"orienttopath",true,"looktime",0.1,
		              "islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,
		              "looptype",loopType));
	}
	
	public override void runAnimation(GameObject onCompleteObject,string onCompleteMethode)
	{
		copyCurrentPropertiesRevesed();
		iTween.MoveTo(gameObject,iTween.Hash("time",time,"delay",delay,"path",
		              GetComponent<iTweenPath>().nodes.ToArray(),"orienttopath",true,"looktime",0.1,
		              "islocal",isLocal,"easetype",easeType,"ignoretimescale",ignoreTimeScale,
		              "looptype",loopType,"oncompletetarget",onCompleteObject,"oncomplete",onCompleteMethode));
	}


	[ContextMenu("Copy object pos to first node")]
	public override void copyCurrentProperties()
	{
		GetComponent<iTweenPath>().nodes[0] = transform.position; 
	}

	[ContextMenu("Copy first node pos to object")]
	public void copyCurrentPropertiesRevesed()
	{
		transform.position = GetComponent<iTweenPath>().nodes[0]; 
	}
	
	[ContextMenu("Copy lasr node pos to object")]
	public void copyCurrentPropertiesRevesedLasr()
	{
		transform.position = GetComponent<iTweenPath>().nodes[GetComponent<iTweenPath>().nodes.Count-1]; 
	}
}
