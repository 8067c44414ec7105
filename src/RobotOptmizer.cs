/*
 * Sweeps a level by moving a rigidbody with a trigger through a queue of positions, collecting the
 * tagged static props that overlap it and grouping them under new parent objects for static
 * batching or mesh combining. OnTriggerEnter and OnTriggerExit keep the pending lists in step with
 * what the trigger currently overlaps. Each OptmizeNextPart variant drains those lists, then
 * either moves to the next queued position through goToNextPos or, once the queue is empty, frees
 * memory, reports completion to LevelController and destroys this object. Start takes a separate
 * path: it schedules water layer setup, and refreshWaterQaulity destroys the object once a Water
 * is found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RobotOptmizer : MonoBehaviour
{
	const float RobotSize = 60.0f;
	/// <summary>
	/// Layer indices given to grouped objects; in the static batching pass, children already on
	/// TouchableLayer keep their layer.
	/// </summary>
	int UnderWaterLayer;
	int TouchableLayer;
	/// <summary>
	/// Queue of sweep stops, consumed from the front; its Count also suffixes each group name, so
	/// groups made at different stops get different names.
	/// </summary>
	List<Vector3> positions=new List<Vector3>();
	/// <summary>
	/// Large props, ground and, outside low-memory mode, unsmooth props that overlap the trigger
	/// and have an enabled MeshRenderer.
	/// </summary>
	List<Transform> ObjectsToBeMerged=new List<Transform>();
	/// <summary>
	/// Filled only in low-memory mode, with StaticUnsmoothProps.
	/// </summary>
	List<Transform> ObjectsToBeMergedUnSmooth=new List<Transform>();
	/// <summary>
	/// StaticSmallProps with an enabled MeshRenderer.
	/// </summary>
	List<Transform> ObjectsToBeMergedThenDestroyed=new List<Transform>();
	/// <summary>
	/// Every overlapping collider, or only StaticUnsmoothProps in low-memory mode; handed to
	/// PhysicsOptmizer and cleared after each stop.
	/// </summary>
	List<Transform> allObjects=new List<Transform>();
	int steps=20;
	bool useLowMemoryCompression;
	/// <summary>
	/// Set during a pass when a group was combined, so a missing latestRenderer can be reported.
	/// </summary>
	bool mergedColliderObjects;
	/// <summary>
	/// Static, so it is shared by all instances; each hand-off attaches a PhysicsOptmizer to its
	/// object and then resets it to null.
	/// </summary>
	public static Renderer latestRenderer;
	
	// Use this for initialization
	void Start ()
	{
		// Frees unused assets and forces a collection before the delayed calls are scheduled.
		Resources.UnloadUnusedAssets();
		GC.Collect();

		Invoke("refreshWaterQaulity",0.2f);
		
		// Completion is scheduled after 0.3s whether or not a Water object has been found by then.
		Singleton<LevelController>.Instance.Invoke("LevelOptmizationCompleted",0.3f);
		
		// Removes this object's own mesh so the sweep volume draws nothing.
		Destroy(GetComponent<MeshRenderer>());
		Destroy(GetComponent<MeshFilter>());
	}
	
	public void refreshWaterQaulity()
	{
		UnityStandardAssets.Water.Water waterObject=FindObjectOfType<UnityStandardAssets.Water.Water>();
		if(waterObject==null)
		{
			// Cancelling first keeps at most one pending retry, so the method polls every 0.2s
			// until a Water object exists.
			CancelInvoke("refreshWaterQaulity");
			Invoke("refreshWaterQaulity",0.2f);
			return;
		}
		
		// Defaults reflect and refract all three named layers. Quality level 1 narrows reflection
		// to ReflectOfWater. Level 0 also narrows refraction to UnderWater. Any other level keeps
		// these defaults.
		waterObject.reflectLayers=1<<LayerMask.NameToLayer("ReflectOfWater") | 1<<LayerMask.NameToLayer("Touchable") | 1<<LayerMask.NameToLayer("UnderWater");
		waterObject.refractLayers=1<<LayerMask.NameToLayer("ReflectOfWater") | 1<<LayerMask.NameToLayer("Touchable") | 1<<LayerMask.NameToLayer("UnderWater");
		if(QualitySettings.GetQualityLevel()==1)
		{
			waterObject.reflectLayers=1<<LayerMask.NameToLayer("ReflectOfWater");
			waterObject.refractLayers=1<<LayerMask.NameToLayer("ReflectOfWater") | 1<<LayerMask.NameToLayer("Touchable") | 1<<LayerMask.NameToLayer("UnderWater");
		}
		if(QualitySettings.GetQualityLevel()==0)
		{
			waterObject.reflectLayers=1<<LayerMask.NameToLayer("ReflectOfWater");
			waterObject.refractLayers=1<<LayerMask.NameToLayer("UnderWater");
		}
		// Configuring the water ends this object's life on the Start path.
		Destroy(gameObject);
	}
	
	void goToNextPos()
	{
		// Moving the body makes the trigger enter and exit new colliders, which refills the lists
		// for the next stop.
		GetComponent<Rigidbody>().MovePosition(positions[0]);
		positions.RemoveAt(0);
	}
	
	/// <summary>
	/// Static batching pass: it parents and batches the collected props, then strips their
	/// Animators and moves non-Touchable props onto UnderWaterLayer.
	/// </summary>
	void OptmizeNextPartStaticBatching()
	{
		if(ObjectsToBeMerged.Count>0)
		{
			GameObject MergedCollider=new GameObject("ColliderObjectsGroup "+positions.Count);
			
			foreach(Transform objectToMerge in ObjectsToBeMerged)
			{
				objectToMerge.parent=MergedCollider.transform;
			}
			
			StaticBatchingUtility.Combine (MergedCollider);
			MergedCollider.isStatic=true;
			MergedCollider.layer=UnderWaterLayer;
		}
		
		
		// Small props are batched in their own group, and that group's layer is not changed.
		if(ObjectsToBeMergedThenDestroyed.Count>0)
		{
			GameObject MergedCollider=new GameObject("SmallObjectsGroup "+positions.Count);
			
			foreach(Transform objectToMerge in ObjectsToBeMergedThenDestroyed)
			{
				objectToMerge.parent=MergedCollider.transform;
			}
			StaticBatchingUtility.Combine (MergedCollider);
			MergedCollider.isStatic=true;
		}
		
		while(ObjectsToBeMerged.Count>0)
		{
			if(ObjectsToBeMerged[0].GetComponent<Animator>()!=null)
			{
				Destroy(ObjectsToBeMerged[0].GetComponent<Animator>());
			}
			if(ObjectsToBeMerged[0].gameObject.layer!=TouchableLayer)
			{
				ObjectsToBeMerged[0].gameObject.layer=UnderWaterLayer;
			}
			ObjectsToBeMerged.RemoveAt(0);
		}
		while(ObjectsToBeMergedThenDestroyed.Count>0)
		{
			if(ObjectsToBeMergedThenDestroyed[0].GetComponent<Animator>()!=null)
			{
				Destroy(ObjectsToBeMergedThenDestroyed[0].GetComponent<Animator>());
			}
			// Small props lose their BoxCollider and keep only rendering.
			Destroy(ObjectsToBeMergedThenDestroyed[0].GetComponent<BoxCollider>());
			ObjectsToBeMergedThenDestroyed.RemoveAt(0);
		}
		 
		// While stops remain, the sweep advances; otherwise memory is freed, LevelController is
		// notified and this object is destroyed.
		if(positions.Count>0)
		{
			goToNextPos();
		}
		else
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
			Singleton<LevelController>.Instance.LevelOptmizationCompleted();
			Destroy(gameObject);
		}

	}
	
	/// <summary>
	/// Mesh combination pass: small props are combined and their originals destroyed, while other
	/// props are combined and their originals keep only colliders.
	/// </summary>
	void OptmizeNextPartMeshCombination()
	{
		if(ObjectsToBeMergedUnSmooth.Count>0)
		{
			// This list is expected to be empty here; the error is logged and the objects are left
			// untouched.
			Debug.LogError("Serious error, there's objects who have been mistakenly moved to ObjectsToBeMergedUnSmooth");
			
		}
		if(ObjectsToBeMergedThenDestroyed.Count>0)
		{
			GameObject MergedCollider=new GameObject("SmallObjectsGroup "+positions.Count);

			foreach(Transform objectToMerge in ObjectsToBeMergedThenDestroyed)
			{
				objectToMerge.parent=MergedCollider.transform;
			}
			
			// The helper component is added, asked to Combine, then removed, so it stays on the
			// group only for this call.
			MergedCollider.AddComponent<CombineChildrenExtended>();
			MergedCollider.GetComponent<CombineChildrenExtended>().Combine();
			Destroy(MergedCollider.GetComponent<CombineChildrenExtended>());
			
			MergedCollider.isStatic=true;
			while(ObjectsToBeMergedThenDestroyed.Count>0)
			{
				// Removed from allObjects before destruction so the PhysicsOptmizer hand-off never
				// receives a destroyed transform.
				allObjects.Remove(ObjectsToBeMergedThenDestroyed[0]);
				Destroy(ObjectsToBeMergedThenDestroyed[0].gameObject);
				ObjectsToBeMergedThenDestroyed.RemoveAt(0);
			}
			
			
			StaticBatchingUtility.Combine (MergedCollider);
		}
		
		// Always created; destroyed at once below when there is nothing to merge.
		GameObject TempContainer=new GameObject("ColliderObjectsGroup "+positions.Count);
			
		mergedColliderObjects=false;
		
		if(ObjectsToBeMerged.Count>0)
		{


			mergedColliderObjects=true;

			foreach(Transform objectToMerge in ObjectsToBeMerged)
			{
				objectToMerge.parent=TempContainer.transform;
			}
			TempContainer.layer=UnderWaterLayer;
			
			TempContainer.AddComponent<CombineChildrenExtended>();
			TempContainer.GetComponent<CombineChildrenExtended>().Combine();
			Destroy(TempContainer.GetComponent<CombineChildrenExtended>());
			
			TempContainer.isStatic=true;
			
			while(ObjectsToBeMerged.Count>0)
			{
				if(ObjectsToBeMerged[0].GetComponent<Animator>()!=null)
				{
					DestroyImmediate(ObjectsToBeMerged[0].GetComponent<Animator>());
				}
				if(ObjectsToBeMerged[0].GetComponent<Animator>()!=null)
				{
					DestroyImmediate(ObjectsToBeMerged[0].GetComponent<Animator>());
				}
				// After combining, the originals lose their rendering components, so only the
				// combined mesh draws while their colliders stay.
				DestroyImmediate(ObjectsToBeMerged[0].GetComponent<MeshRenderer>());
				DestroyImmediate(ObjectsToBeMerged[0].GetComponent<MeshFilter>());
				ObjectsToBeMerged.RemoveAt(0);
			}

			StaticBatchingUtility.Combine (TempContainer);
		}
		else
		{
			DestroyImmediate(TempContainer);
			TempContainer=null;
		}
		 
		// The combined colliders' object list goes to a PhysicsOptmizer on latestRenderer's
		// object. If a merge happened but no renderer was set, only an error is logged.
		if(latestRenderer!=null)
		{
			latestRenderer.gameObject.AddComponent<PhysicsOptmizer>().setObjectsList(allObjects);
			latestRenderer=null;
		}
		else
		{
			if(mergedColliderObjects)
			{
				Debug.LogError("Serious error!, combined objects but no mesh renderer assinged!");
			}
		}
		
		allObjects.Clear();
		
		if(positions.Count>0)
		{
			goToNextPos();
		}
		else
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
			Singleton<LevelController>.Instance.LevelOptmizationCompleted();
			DestroyImmediate(gameObject);
		}
	}
	/// <summary>
	/// Three-tag pass: large props get no mesh combining and each gets its own PhysicsOptmizer,
	/// unsmooth props are grouped and batched, and small props lose their colliders.
	/// </summary>
	void OptmizeNextPartThreeTags()
	{
		if(ObjectsToBeMerged.Count>0)
		{
			GameObject MergedCollider=new GameObject("ColliderObjectsGroup "+positions.Count);
			
			foreach(Transform objectToMerge in ObjectsToBeMerged)
			{
				objectToMerge.parent=MergedCollider.transform;
			}
			
			MergedCollider.layer=UnderWaterLayer;
			
			MergedCollider.isStatic=true;
			while(ObjectsToBeMerged.Count>0)
			{
				if(ObjectsToBeMerged[0].GetComponent<Animator>()!=null)
				{
					DestroyImmediate(ObjectsToBeMerged[0].GetComponent<Animator>());
				}
				
				// Each object configures physics only for itself here, unlike the shared
				// allObjects hand-off.
				ObjectsToBeMerged[0].gameObject.AddComponent<PhysicsOptmizer>().setObjectsListForSelf();
				ObjectsToBeMerged[0].gameObject.isStatic=true;
				ObjectsToBeMerged.RemoveAt(0);
			}
			
			
		}

		
		mergedColliderObjects=false;
		
		if(ObjectsToBeMergedUnSmooth.Count>0)
		{
			mergedColliderObjects=true;
			GameObject MergedCollider=new GameObject("UnsmoothObjectsGroup "+positions.Count);
			
			foreach(Transform objectToMerge in ObjectsToBeMergedUnSmooth)
			{
				objectToMerge.parent=MergedCollider.transform;
				objectToMerge.gameObject.AddComponent<PhysicsOptmizer>().setObjectsListForSelf();
				objectToMerge.gameObject.layer=UnderWaterLayer;
			}
			
			MergedCollider.isStatic=true;
			while(ObjectsToBeMergedUnSmooth.Count>0)
			{
				if(ObjectsToBeMergedUnSmooth[0].GetComponent<Animator>()!=null)
				{
					DestroyImmediate(ObjectsToBeMergedUnSmooth[0].GetComponent<Animator>());
				}
				ObjectsToBeMergedUnSmooth[0].gameObject.isStatic=true;
				ObjectsToBeMergedUnSmooth.RemoveAt(0);
			}
			// Only the unsmooth group is static-batched in this pass.
			StaticBatchingUtility.Combine (MergedCollider);
		}

		if(ObjectsToBeMergedThenDestroyed.Count>0)
		{
			GameObject MergedCollider=new GameObject("SmallObjectsGroup "+positions.Count);
			
			foreach(Transform objectToMerge in ObjectsToBeMergedThenDestroyed)
			{
				objectToMerge.parent=MergedCollider.transform;
			}
			MergedCollider.isStatic=true;
			
			while(ObjectsToBeMergedThenDestroyed.Count>0)
			{
				// DestroyImmediate removes the collider within this call rather than at the end of
				// the frame.
				DestroyImmediate(ObjectsToBeMergedThenDestroyed[0].GetComponent<BoxCollider>());
				ObjectsToBeMergedThenDestroyed[0].gameObject.isStatic=true;
				ObjectsToBeMergedThenDestroyed.RemoveAt(0);
			}
		}
		
		allObjects.Clear();
		
		if(positions.Count>0)
		{
			goToNextPos();
		}
		else
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
			Singleton<LevelController>.Instance.LevelOptmizationCompleted();
			DestroyImmediate(gameObject);
		}
	}
	
	/// <summary>
	/// Performs the same PhysicsOptmizer hand-off as the mesh combination pass on its own, then
	/// clears allObjects.
	/// </summary>
	void updatePhysyicsPerfomance()
	{
		
		if(latestRenderer!=null)
		{
			latestRenderer.gameObject.AddComponent<PhysicsOptmizer>().setObjectsList(allObjects);
			latestRenderer=null;
		}
		else
		{
			if(mergedColliderObjects)
			{
				Debug.LogError("Serious error!, combined objects but no mesh renderer assinged!");
			}
		}
		
		allObjects.Clear();
	}
	
	/// <summary>
	/// Sorts by tag. A StaticUnsmoothProps object with an enabled renderer goes to
	/// ObjectsToBeMergedUnSmooth in low-memory mode and to ObjectsToBeMerged otherwise. A Ground
	/// object goes to ObjectsToBeMerged. Objects without an enabled MeshRenderer reach at most
	/// allObjects.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(useLowMemoryCompression)
		{
			if(other.tag=="StaticUnsmoothProps")
			{
				allObjects.Add(other.transform);
			}
		}
		else
		{
			allObjects.Add(other.transform);
		}
		if(other.tag=="StaticSmallProps" || other.tag=="StaticLargeProps" || other.tag=="Ground" || other.tag=="StaticUnsmoothProps")
		{
			if(other.GetComponent<MeshRenderer>()!=null && other.GetComponent<MeshRenderer>().enabled)
			{
				
				// Negative scale is only logged; the object is still queued.
				if(other.gameObject.transform.localScale.x<0 || other.gameObject.transform.localScale.y<0 || other.gameObject.transform.localScale.z<0 )
				{
					Debug.LogError("Game object named "+other.gameObject.name+" have negative scale, fix the level!");
				}
				
				if(other.tag=="StaticSmallProps")
				{
					ObjectsToBeMergedThenDestroyed.Add(other.transform);
				}
				else if(other.tag=="StaticUnsmoothProps")
				{
					if(useLowMemoryCompression)
					{
						ObjectsToBeMergedUnSmooth.Add(other.transform);
					}
					else
					{
						ObjectsToBeMerged.Add(other.transform);
					}
				}
				else
				{
					ObjectsToBeMerged.Add(other.transform);
				}
			}
		}
	}
	/// <summary>
	/// Mirrors OnTriggerEnter but skips the renderer check. Any other tag is removed from
	/// ObjectsToBeMerged, which does nothing if the object was never added.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if(useLowMemoryCompression)
		{
			if(other.tag=="StaticUnsmoothProps")
			{
				allObjects.Remove(other.transform);
			}
		}
		else
		{
			allObjects.Remove(other.transform);
		}
		if(other.tag=="StaticSmallProps")
		{
			ObjectsToBeMergedThenDestroyed.Remove(other.transform);
		}
		else if(other.tag=="StaticUnsmoothProps")
		{
			if(useLowMemoryCompression)
			{
				ObjectsToBeMergedUnSmooth.Remove(other.transform);
			}
			else
			{
				ObjectsToBeMerged.Remove(other.transform);
			}
		}
		else
		{
			ObjectsToBeMerged.Remove(other.transform);
		}
	}
}
