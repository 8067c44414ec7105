/*
 * Switches a GameObject's non-trigger box, mesh and capsule colliders on or off depending on
 * whether its renderer is visible. Colliders are gathered into three lists, either from this
 * object at Start or from given transforms and their children, and any tagged "Box" are skipped.
 * Visibility callbacks record the state, cancel any pending refresh and schedule
 * refreshColliderStatus after a shared delay. That method applies the state to every listed
 * collider, unless the LevelController reports optimization, a cutscene or level teardown, in
 * which case it re-checks later.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsOptmizer : MonoBehaviour
{
	private bool isRenderVisable;

	private List<BoxCollider> BoxCollidersList = new List<BoxCollider>();

	private List<MeshCollider> MeshCollidersList = new List<MeshCollider>();

	private List<CapsuleCollider> CapsuleCollidersList = new List<CapsuleCollider>();

	/// <summary>
	/// Static, so every instance shares and advances one delay value. Each schedule adds 0.02 (1.5,
	/// then 1.52, then 1.54…), and the value wraps back to 1.5 once it passes 2.5.
	/// </summary>
	private static float refreshDelay = 1.5f;

	private void Start()
	{
		setObjectsListForSelf();
	}

	/// <summary>
	/// Appends to the lists without clearing them. If the renderer is visible, the new colliders
	/// keep their current enabled state until the next refresh.
	/// </summary>
	public void setObjectsList(List<Transform> pPhysicsTransforms)
	{
		// Only logs the problem; collection still proceeds.
		if (!base.GetComponent<MeshRenderer>().enabled)
		{
			Debug.LogError("Adding components to disabled mesh");
		}
		foreach (Transform physicsTransform in pPhysicsTransforms)
		{
			foreach (BoxCollider boxCollider in physicsTransform.GetComponents<BoxCollider>())
			{
				if (!boxCollider.isTrigger && boxCollider.tag != "Box")
				{
					BoxCollidersList.Add(boxCollider);
				}
			}
			foreach (MeshCollider meshCollider in physicsTransform.GetComponents<MeshCollider>())
			{
				if (!meshCollider.isTrigger && meshCollider.tag != "Box")
				{
					MeshCollidersList.Add(meshCollider);
				}
			}
			foreach (CapsuleCollider capsuleCollider in physicsTransform.GetComponents<CapsuleCollider>())
			{
				if (!capsuleCollider.isTrigger && capsuleCollider.tag != "Box")
				{
					CapsuleCollidersList.Add(capsuleCollider);
				}
			}
			// Results also include physicsTransform's own colliders, so those enter the lists twice.
			// Setting enabled twice has the same effect.
			foreach (BoxCollider boxCollider in physicsTransform.GetComponentsInChildren<BoxCollider>())
			{
				if (!boxCollider.isTrigger && boxCollider.tag != "Box")
				{
					BoxCollidersList.Add(boxCollider);
				}
			}
			foreach (MeshCollider meshCollider in physicsTransform.GetComponentsInChildren<MeshCollider>())
			{
				if (!meshCollider.isTrigger && meshCollider.tag != "Box")
				{
					MeshCollidersList.Add(meshCollider);
				}
			}
			foreach (CapsuleCollider capsuleCollider in physicsTransform.GetComponentsInChildren<CapsuleCollider>())
			{
				if (!capsuleCollider.isTrigger && capsuleCollider.tag != "Box")
				{
					CapsuleCollidersList.Add(capsuleCollider);
				}
			}
		}
		// An invisible object never raises OnBecameInvisible again, so the callback is called
		// directly to schedule disabling.
		if (!GetComponent<Renderer>().isVisible)
		{
			OnBecameInvisible();
		}
	}

	public void setObjectsListForSelf()
	{
		if (!base.GetComponent<MeshRenderer>().enabled)
		{
			Debug.LogError("Adding components to disabled mesh");
		}
		foreach (BoxCollider boxCollider in GetComponents<BoxCollider>())
		{
			if (!boxCollider.isTrigger && boxCollider.tag != "Box")
			{
				BoxCollidersList.Add(boxCollider);
			}
		}
		foreach (MeshCollider meshCollider in GetComponents<MeshCollider>())
		{
			if (!meshCollider.isTrigger && meshCollider.tag != "Box")
			{
				MeshCollidersList.Add(meshCollider);
			}
		}
		foreach (CapsuleCollider capsuleCollider in GetComponents<CapsuleCollider>())
		{
			if (!capsuleCollider.isTrigger && capsuleCollider.tag != "Box")
			{
				CapsuleCollidersList.Add(capsuleCollider);
			}
		}
		// Applies the current visibility at once instead of waiting for a visibility callback.
		isRenderVisable = base.GetComponent<MeshRenderer>().isVisible;
		refreshColliderStatus();
	}

	/// <summary>
	/// Skips the trigger and "Box" tag filter and triggers no refresh.
	/// </summary>
	public void addColliderToList(BoxCollider pBoxCol)
	{
		BoxCollidersList.Add(pBoxCol);
	}

	private void OnBecameInvisible()
	{
		isRenderVisable = false;
		refreshDelayValue();
		// Keeps at most one pending refresh per instance, so the latest visibility change decides.
		CancelInvoke("refreshColliderStatus");
		Invoke("refreshColliderStatus", refreshDelay);
	}

	private void OnBecameVisible()
	{
		isRenderVisable = true;
		refreshDelayValue();
		CancelInvoke("refreshColliderStatus");
		Invoke("refreshColliderStatus", refreshDelay);
	}

	private static void refreshDelayValue()
	{
		refreshDelay += 0.02f;
		if (refreshDelay > 2.5f)
		{
			refreshDelay = 1.5f;
		}
	}

	public void refreshColliderStatus()
	{
		if (Singleton<LevelController>.Instance.isLevelOptmizationInProgress || Singleton<LevelController>.Instance.isDestroyingLevel || Singleton<LevelController>.Instance.isCutSceneRunning)
		{
			// During teardown the colliders are left untouched, but the check is still
			// rescheduled.
			if (!Singleton<LevelController>.Instance.isDestroyingLevel)
			{
				setCollidersStats(false);
			}
			refreshDelayValue();
			CancelInvoke("refreshColliderStatus");
			Invoke("refreshColliderStatus", refreshDelay);
		}
		else if (isRenderVisable)
		{
			setCollidersStats(true);
		}
		else
		{
			setCollidersStats(false);
		}
	}

	private void setCollidersStats(bool pStats)
	{
		foreach (MeshCollider meshCollider in MeshCollidersList)
		{
			meshCollider.enabled = pStats;
		}
		foreach (BoxCollider boxCollider in BoxCollidersList)
		{
			boxCollider.enabled = pStats;
		}
		foreach (CapsuleCollider capsuleCollider in CapsuleCollidersList)
		{
			capsuleCollider.enabled = pStats;
		}
	}
}
