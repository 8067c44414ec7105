/*
 * Drives a projectile that homes on a target transform each frame and applies its effect once
 * close enough. fireBullet must be called to set the target and speed. Update turns toward the
 * target, steps toward it, and fires when within 0.2 units after more than 0.15 s of life. Firing
 * runs the hide animation and schedules the object's destruction after 3 s. It then breaks a
 * BreakableItem or unlocks a WeaponClassLock gate for a target named TargetToHit, and destroys
 * only this component so Update stops.
 */
using UnityEngine;

public class BulletFollowObjectThenTrigger : MonoBehaviour {
	private float speed = 5f;
	private float distance;
	private Character fromChar;
	private Transform targetBox;


	private float distanceToBomb = 0.2f;

	float timeSpent = 0;

	// Use this for initialization
	void Start () {
	
	}

	public void fireBullet(Character pFromChar, Transform pTarget, float pSpeed){
		if (pTarget == null)
			Debug.LogError ("Null target in fire bullet");
		speed = pSpeed;
		fromChar = pFromChar;
		targetBox = pTarget;

		// The given speed is tripled, so fireBullet with 4 moves the bullet 12 units per second.
		speed = speed * 3;
	}
	// Update is called once per frame
	void Update () {
		timeSpent += Time.deltaTime;
		if(targetBox == null){
			// A missing or destroyed target counts as reached, so the bullet fires where it is
			// once 0.15 s have passed.
			distance = 0;
		}else{
			Vector3 targetPosition = targetBox.position;
			
			gameObject.transform.LookAt(targetPosition);
			transform.position = Vector3.MoveTowards(transform.position,targetPosition,speed*Time.deltaTime);
			distance = Vector3.Distance(transform.position,targetPosition);
		}

        // The 0.15 s minimum keeps a bullet spawned next to its target from firing on its first
        // frames.
        if (distance <= distanceToBomb&& timeSpent > 0.15f)
		{

            runHideAnimation();
            gameObject.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(3);
            if (targetBox != null && targetBox.GetComponent<BreakableItem>() != null)
            {
                Singleton<GameController>.Instance.ShakeScreenAfter(0);
                targetBox.GetComponent<BreakableItem>().breakBox();
            }
            else if (targetBox != null && targetBox.gameObject.name == "TargetToHit")
            {
                if(targetBox.GetComponentInParent<WeaponClassLock>()!= null)
                {
                    Singleton<GameController>.Instance.ShakeScreenAfter(0);
                    targetBox.GetComponentInParent<WeaponClassLock>().runUnlockGateAnimation();
                }
                else
                {
                    Debug.LogError("targetBox.GetComponentInParent<WeaponClassLock>() is NULL");
                }
            }
			
			// Only the component goes; the GameObject stays until the auto-destroy above.
			Destroy(this);
		}
	}

    public void runHideAnimation()    {

        ParticleSystem[] particleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSystem in particleSystems)
        {
            // Looping is turned off so the particles die out instead of repeating.
            pSystem.loop = false;
        }
        AnimationBase[] animationScripts = this.gameObject.GetComponentsInChildren<AnimationBase>();
        foreach (AnimationBase animationScript in animationScripts)
        {
            if (animationScript.animationName == "hide")
            {
                // Running tweens on that object are stopped, and its hide animation starts 0.1 s
                // later.
                iTween.Stop(animationScript.gameObject);
                animationScript.Invoke("runAnimation", 0.1f);
                
            }
        }

    }

}
