/*
 * Makes an object breakable by the selected player. Execute turns the player toward it and breaks
 * it only when it is intact and closer than the player's minimum attack distance. Breaking hides
 * the rendered shell, frees and times out the loose pieces, spawns a random drop, and removes the
 * box collider and the object's entry in the action button's list. The object is then destroyed
 * after 4 s. isBroken makes breakBox apply its effects once.
 */
using UnityEngine;
using System.Linq;

public class BreakableItem : MonoBehaviour {
	public bool isBroken = false;


   public GameObject onePieceBox;
	// Use this for initialization
	void Start () { 
		isBroken = false;
		GetComponent<Snapper>().isForImmediateExcute = true;

        // A child named OnePieceBox must exist; its obstacle carves the NavMesh only while it
        // stays still.
        onePieceBox = transform.FindChild("OnePieceBox").gameObject;
        onePieceBox.transform.GetOrAddComponent<NavMeshObstacle>().carving = true;
        onePieceBox.GetComponent<NavMeshObstacle>().carveOnlyStationary = true;
        // Renamed with the instance ID, so each breakable gets a distinct name.
        gameObject.name = "brkble_" + gameObject.GetInstanceID();
	}

    void OnDestroy()
    {
    }
    public void Execute(){
		Debug.Log("Execute box named " +gameObject.name,gameObject);
		Singleton<InputController>.Instance.selectedPlayer.lookAtObject(this.transform);
		if (ableToBeBrokenByHero ()) {
			// Scheduled through Invoke with no delay rather than called directly.
			Invoke("breakBox", 0);

		}
    }

	public bool ableToBeBrokenByHero(){
		if (isBroken == false) {
			float distance = Vector3.Distance(transform.position, Singleton<InputController>.Instance.selectedPlayer.transform.position);
			// Strictly less than, so a player exactly at minAttackDistance cannot break it.
			if(distance < Singleton<InputController>.Instance.selectedPlayer.currentProperties.minAttackDistance)
			{
				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// ContextMenu lets breakBox be run from the component's menu in the editor.
    /// </summary>
    [ContextMenu("breakBox")]
    public void breakBox()
    {

        Debug.Log("breakBox box named " + gameObject.name, gameObject);
        if (isBroken == false)
        {
            Debug.Log("insie breakBox box named " + gameObject.name, gameObject);
            Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("breakableitem");
			
			isBroken = true;
            GetComponent<Snapper>().hideAnimation();

            float timeToDestroyAfter = 2;
            // Rendered children are hidden as the intact shell. Each child without a renderer is
            // treated as a group of pieces, which are unparented so they outlive this object; the
            // group is walked from a copy, as each unparented piece leaves it.
            foreach (Transform child in transform)
            {
                if (child.GetComponent<MeshRenderer>() != null)
                {
                    child.gameObject.SetActive(false);
                }
                else
                {
                    foreach (Transform piece in child.Cast<Transform>().ToList())
                    {
                        piece.parent = null;
                        piece.gameObject.AddComponent<SpecialEffectAutoDestroy>().breakablePartAutoDestroyAfter(timeToDestroyAfter);
                        // Each piece expires 0.1 s after the previous one (2 s, 2.1 s, 2.2 s and
                        // so on), counted across all groups.
                        timeToDestroyAfter += 0.1f;
                        
                    }
                }
            }
            Singleton<RandomDropsController>.Instance.dropRandomDrop(transform.position);
            Destroy(GetComponent<BoxCollider>());
            Singleton<ActionButton>.Instance.cleanListFromObject(gameObject);
            gameObject.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(4);
		}

        
    }
}
