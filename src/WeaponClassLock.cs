/*
 * A gate lock that only a player of allowedClass can open. Execute hands it to that player's
 * CharacterStateWeaponPuzzleSolving. runUnlockGateAnimation records the unlock, moves the camera
 * to a child camera's pose and plays the parent's unlockgate animation. Start reads the saved
 * state and opens an already unlocked gate.
 */
using UnityEngine;

public class WeaponClassLock : MonoBehaviour {

    public Character.playerClass allowedClass;
    public Transform hitTransform;
    bool isUnlocked = false;
    string keyName;
    Transform mCamera;
	void Start () {
        hitTransform = transform.FindChild("TargetToHit");
        // The child camera serves only as a pose marker: its Camera component is destroyed, and
        // its position and angles are used for the cutscene.
        mCamera = GetComponentInChildren<Camera>().transform;
        Destroy(mCamera.GetComponent<Camera>());
        // Truncated coordinates are joined without separators: position (12.7, 0.2, -3.9) gives
        // 12, 0 and -3, so the key is "lockedgate_<zone>_120-3".
        keyName = "lockedgate_" + Singleton<LevelController>.Instance.currentZoneName + "_" + (int)transform.position.x + (int)transform.position.y + (int)transform.position.z;
        isUnlocked = Singleton<SharedStorage>.Instance.isDoorUnlocked(keyName);
        // A solid collider blocks the way until the gate is unlocked and the collider destroyed.
        GetComponent<Collider>().isTrigger = false;

        if (isUnlocked == true)
        {
            AnimationBase.runAnimationNamed(transform.parent.gameObject, "unlockgate", true, true , true);
            Destroy(GetComponent<Collider>());
        }
	}

    public  void Execute()
    {
        if (Singleton<InputController>.Instance.selectedPlayer.mPlayerClass == allowedClass)
        {
            Singleton<InputController>.Instance.selectedPlayer.GetComponent<CharacterStateWeaponPuzzleSolving>().solveWeaponLock(this);
            // The collider is removed at once, so the lock cannot be used again.
            Destroy(GetComponent<Collider>());
            Singleton<ActionButton>.Instance.cleanListFromObject(gameObject);
        }
        else
        {
            // Only bow and wand classes get a hint; for any other allowedClass a wrong player gets
            // no message.
            if (allowedClass == Character.playerClass.HunterWithBow)
            {
                Singleton<TextBoard>.Instance.showTextBoard("Hunter", "You need a bow and arrow to take action", null);
            }
            else if (allowedClass == Character.playerClass.MagicianWithMagicWand)
            {
                Singleton<TextBoard>.Instance.showTextBoard("Wizard", "Only a wizard can take action", null);
            }
        }
    }

    public void runUnlockGateAnimation()
    {
        // The guard makes repeated calls save, play the cutscene and animate only once.
        if (isUnlocked == false)
        {
            Singleton<InputController>.Instance.selectedPlayer.setIdle();
            isUnlocked = true;
            Singleton<SharedStorage>.Instance.setIsDoorUnlocked(keyName, isUnlocked);
            playCameraCutScene();
            bool noSound = false;

            if (Singleton<LevelController>.Instance.isLevelOptmizationInProgress == true)
            {
                noSound = true;
            }
            else
            {
                noSound = false;
                Singleton<SoundEffectsController>.Instance.playSoundEffectOneShot("sliding_door");
            }
            // noSound is true only during level optimization, matching the skipped door sound
            // above.
            AnimationBase.runAnimationNamed(transform.parent.gameObject, "unlockgate", true, true, noSound);
        }
    }

    void playCameraCutScene()
    {

        Singleton<CameraController>.Instance.pointTo(mCamera.position, mCamera.eulerAngles, 4f);
    }
}
