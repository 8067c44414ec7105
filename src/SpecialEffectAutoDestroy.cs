/*
 * Manages a spawned effect's lifetime. StartSuperEffect either starts a loop sound named
 * targetAnimation plus _loop and keeps the effect alive, or destroys it after 10 s.
 * startHideAnimation winds the effect down: it stops particle looping and spawners and replays
 * child animations named hide, then destroys the effect 5 s later. The loop sound is stopped at
 * most once, by whichever of startHideAnimation and OnDestroy comes first.
 */
using UnityEngine;

public class SpecialEffectAutoDestroy : MonoBehaviour
{
    bool hideAnimationAvailable = false;
    public string targetAnimation; 
    bool soundStopped = false;
    private int mHideAfter;
    public void StartSuperEffect(bool haveHide ,int hideAfter = 0)
    {
        mHideAfter = hideAfter;
        if (haveHide)
        {
            hideAnimationAvailable = true;
            SoundEffectsController.Instance.playSoundEffectLoop(targetAnimation + "_loop");
        }
        else
        {
            Invoke("DestroySelf", 10);
        }
    }
    
    /// <summary>
    /// The int and float overloads both schedule DestroySelf after pTime seconds.
    /// </summary>
    public void autoDestroyAfter(int pTime) {
        Invoke("DestroySelf", pTime);
    }
    
    public void autoDestroyAfter(float pTime) {
        Invoke("DestroySelf", pTime);
    }
    
    public void startHideAnimation() {
        if (!soundStopped) {
            soundStopped = true;
            SoundEffectsController.Instance.stopSoundEffectLoop(targetAnimation + "_loop");
        }
        runHideAnimation();
        Invoke("DestroySelf", 5);
    }
    
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
    
    public void runHideAnimation() { 
        var parts = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (var pS in parts)
        {
            // With looping off, each particle system ends after its current cycle instead of being
            // cleared at once.
            pS.loop = false;
        }
        
        var spawners = gameObject.GetComponentsInChildren<SpawnerAnimation>();
        foreach (var spawner in spawners)
        {
            spawner.stopSpawning();
        }
        
        var animationBases = gameObject.GetComponentsInChildren<AnimationBase>();
        foreach (var animationBase in animationBases) {
            if (animationBase.animationName == "hide") {
                // Stopping iTween on the hide child clears its running tweens before runAnimation
                // is invoked 0.1 s later.
                iTween.Stop(animationBase.gameObject);
                animationBase.Invoke("runAnimation", .1f);
            }
        }
    }
    
    
    void OnDestroy()
    {
        if (hideAnimationAvailable && ! soundStopped)
        {
            soundStopped = true;
            SoundEffectsController.Instance.stopSoundEffectLoop(targetAnimation + "_loop");
        }
    }
	
	#region BREAKABLE_PART
	
	public void breakablePartAutoDestroyAfter(float pTime) {
		Invoke("breakablePartTweenScaleToZero", pTime);
	}
	
	
	/// <summary>
	/// Removing the Rigidbody stops physics from moving the piece during the 0.2 s shrink, and the
	/// object is destroyed 1 s later.
	/// </summary>
	void breakablePartTweenScaleToZero() {
		Destroy(this.GetComponent<Rigidbody>());
		iTween.ScaleTo(gameObject, Vector3.zero, .2f);
		autoDestroyAfter(1);
	}
	
	#endregion
}
