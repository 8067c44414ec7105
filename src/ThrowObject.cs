/*
 * A template object kept under a parent stays hidden and inert. Clones made by throwNewInstance
 * sit at scene root and are visible, touchable projectiles moving along a PathAnimator path. A
 * clone hit through rayCastHit explodes and shrinks before destroying itself. Otherwise
 * SpecialEffectAutoDestroy removes it after the path time plus 2 s.
 */
using UnityEngine;

public class ThrowObject : MonoBehaviour {
    // Use this for initialization
    void Start()
    {
        // Instantiate without a parent places clones at scene root, so this check tells the
        // template apart from its clones.
        if (transform.parent != null)
        {
            Destroy(GetComponent<BoxCollider>());
            GetComponent<MeshRenderer>().enabled = false;
            GetComponentInChildren<ParticleSystem>().Stop();
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("Touchable");
            GetComponent<MeshRenderer>().enabled = true;
            GetComponentInChildren<ParticleSystem>().Play();
        }
    }

	[ContextMenu("Throw New Instance")]
	public void throwNewInstance(bool reverse = false)
    {
        GameObject newThrow = Instantiate(gameObject, transform.position, transform.rotation) as GameObject;
        // The clone gets a trigger box three times its initial size.
        newThrow.AddComponent<BoxCollider>().isTrigger = true ;
        newThrow.GetComponent<BoxCollider>().size = newThrow.GetComponent<BoxCollider>().size * 3;
        if (reverse == true)
        {
            newThrow.GetComponent<PathAnimator>().runAnimationReversed();
        }
        else
        {
            newThrow.GetComponent<PathAnimator>().runAnimation();
        }
        // The lifetime is truncated to whole seconds: a 3.7 s path gives (int)5.7 = 5.
        newThrow.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter((int)(newThrow.GetComponent<PathAnimator>().time + 2));
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }

    public void rayCastHit()
    {
        CancelInvoke("DestroySelf");
        GameObject boom = Singleton<SpecialEffectsController>.Instance.getSpecialEffectNewCopy("mini_game_bomb");
        boom.transform.position = transform.position;
        boom.AddComponent<SpecialEffectAutoDestroy>();
        boom.GetComponent<SpecialEffectAutoDestroy>().StartSuperEffect(false, 0);
        Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("bomb_single");
        Singleton<GameController>.Instance.ShakeScreenAfter(0f);

        // DestroySelf is called through iTween's oncomplete once the 0.5 s shrink ends.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "oncompletetarget", gameObject, "oncomplete", "DestroySelf"));
    }
}
