/*
 * Base for inspector-configured animation components. Each subclass keeps a target state and can
 * do three things: run toward it, jump to it through setAnimationValues, or take the current state
 * as its target through copyCurrentProperties. The static helpers find AnimationBase components on
 * a GameObject, and optionally on its children. They trigger either all of them or only those
 * whose animationName matches. Stopping first destroys the iTween components that hold running
 * tweens.
 */
using UnityEngine;

public abstract class AnimationBase : MonoBehaviour 
{
	/// <summary>
	/// Matched by exact string comparison in runAnimationNamed, and every component with the same
	/// name is triggered.
	/// </summary>
	public string animationName=string.Empty;
	public bool autoStart;
	/// <summary>
	/// Seconds before the effect begins; subclasses pass it either to iTween or to Invoke.
	/// </summary>
	public float delay;

	public abstract void runAnimation();
	public abstract void setAnimationValues();
	/// <summary>
	/// Implementations send onCompleteMethode to onCompleteObject through SendMessage, which is how
	/// AnimationSequenceRunner chains its steps.
	/// </summary>
	public abstract void runAnimation(GameObject onCompleteObject,string onCompleteMethode);
	public abstract void copyCurrentProperties();

	public static void runAnimationNamed(GameObject pGO, string pName, bool includeChildsBoolean=false, bool stopPrevAnimations=false,bool setValuesDirect=false)
	{
		if(stopPrevAnimations)
		{
			stopAnimations(pGO, includeChildsBoolean);
		}

		if(includeChildsBoolean)
		{
			// GetComponentsInChildren also returns components on pGO itself, so this branch covers
			// the object and all its descendants.
			AnimationBase[] animScripts = pGO.GetComponentsInChildren<AnimationBase>();
			foreach(AnimationBase animScript in animScripts)
			{
				if(animScript.animationName==pName)
				{
					if(setValuesDirect)animScript.setAnimationValues();
					else animScript.runAnimation();
				}
			}
		}
		else
		{
			AnimationBase[] animScripts = pGO.GetComponents<AnimationBase>();
			foreach(AnimationBase animScript in animScripts)
			{
				if(animScript.animationName==pName)
				{
					if(setValuesDirect)animScript.setAnimationValues();
					else animScript.runAnimation();
				}
			}
		}
	}

	public static void runAllAnimations(GameObject pGO,bool includeChildsBoolean=false, bool stopPrevAnimations=false,bool setValuesDirect=false)
	{
		if(stopPrevAnimations)
		{
			stopAnimations(pGO, includeChildsBoolean);
		}

		if(includeChildsBoolean)
		{
			AnimationBase[] animScripts = pGO.GetComponentsInChildren<AnimationBase>();
			foreach(AnimationBase animScript in animScripts)
			{
				if(setValuesDirect)animScript.setAnimationValues();
				else animScript.runAnimation();
			}
		}
		else
		{
			AnimationBase[] animScripts = pGO.GetComponents<AnimationBase>();
			foreach(AnimationBase animScript in animScripts)
			{
				if(setValuesDirect)animScript.setAnimationValues();
				else animScript.runAnimation();
			}
		}
	}

	public static void stopAnimations(GameObject pGO, bool includeChildsBoolean=false)
	{
		iTween[] animScripts = pGO.GetComponents<iTween>();
		foreach(iTween animScript in animScripts)
		{
			Destroy(animScript);
		}

		if(includeChildsBoolean)
		{
			iTween[] childAnimScripts = pGO.GetComponentsInChildren<iTween>();
			foreach(iTween animScript in childAnimScripts)
			{
				Destroy(animScript);
			}
		}
	}
}
