/*
 * Moves a projectile toward a target character each frame and, on arrival, either restores some of
 * the target's health and mana or starts a basic attack from the shooter on the target. fireBullet
 * has to run before the first Update. Until it does, targetChar is null, DISTANCE is set to 0 and
 * the arrival branch runs at once. On arrival the particle systems stop looping, "hide" animations
 * are started, a SpecialEffectAutoDestroy is added, and the component removes itself.
 */
using UnityEngine;

public class BulletFollowTarget : MonoBehaviour {
    private float DISTANCE;
    private Character fromChar;
    private Character targetChar;
    private bool isDeathSpirit;
    private float SPEED = 5f;
    /// <summary>
    /// Arrival radius in world units. Update treats any remaining distance at or below this as a
    /// hit.
    /// </summary>
    private float distanceToBomb = 0.2f;

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// The speed is scaled by kind. For example, pSpeed 4 gives 2 for a death spirit and 12 for any
    /// other bullet.
    /// </summary>
    public void fireBullet(Character pFromChar, Character pTargetChar, bool pIsDeathSpirit, float pSpeed) {
        this.SPEED = pSpeed;
        fromChar = pFromChar;
        targetChar = pTargetChar;
        this.isDeathSpirit = pIsDeathSpirit;
        if (isDeathSpirit) {
            this.SPEED /= 2;
        } else {
            this.SPEED *= 3;
        }
    }

    // Update is called once per frame
    void Update() {
        // A target that was never set or has been destroyed gives a distance of 0, which forces
        // the arrival branch this frame so the bullet never waits forever.
        if (targetChar == null) {
            DISTANCE = 0;
        } else {
            // Aims 0.7 units above the target's pivot.
            Vector3 Target = targetChar.transform.position + new Vector3(0f, 0.7f, 0f);
            this.gameObject.transform.LookAt(Target);
            // MoveTowards never overshoots, so the remaining distance shrinks to 0 instead of
            // oscillating around the target.
            transform.position = Vector3.MoveTowards(transform.position, Target, SPEED * Time.deltaTime);
            DISTANCE = Vector3.Distance(transform.position, Target);
        }
        if (DISTANCE <= distanceToBomb) {
            this.runHideAnimation();
            this.gameObject.AddComponent<SpecialEffectAutoDestroy>().autoDestroyAfter(3);
            if (isDeathSpirit) {
                if (targetChar != null) {
                    // The death spirit restores 5% of the target's maximum health and mana. For
                    // example, maxHealth 200 gives +10.
                    targetChar.increaseHealthBy(targetChar.currentProperties.maxHealth * 0.05f);
                    targetChar.increaseManaBy(targetChar.currentProperties.maxMana * 0.05f);
                }
            } else {
                if (fromChar != null) {
                    // A shooter aimed at itself deals no damage.
                    if (fromChar != targetChar) {
                        fromChar.initiatBasicTargetHPDecrease(targetChar);
                    }
                }
            }


            // Only this component is destroyed, not the GameObject, so the hide animations and
            // particles can play out.
            Destroy(this);
        }
    }

    public void runHideAnimation() {
        ParticleSystem[] particalSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSystem in particalSystems) {
            // Turning off looping lets the particles already emitted finish naturally.
            pSystem.loop = false;
        }
        AnimationBase[] animationScripts = this.gameObject.GetComponentsInChildren<AnimationBase>();
        foreach (AnimationBase animationScript in animationScripts) {
            if (animationScript.animationName == "hide") {
                // Stops running tweens on the object first, so the "hide" animation started 0.1
                // seconds later is not fighting an earlier tween.
                iTween.Stop(animationScript.gameObject);
                animationScript.Invoke("runAnimation", 0.1f);
            }
        }
    }
}
