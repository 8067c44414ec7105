/*
 * Persistent singleton that keeps one inactive template per effect name, instantiated at Start
 * from prefabs for each non-multi item and a fixed list; getSpecialEffectNewCopy clones a template
 * and activates only the clone.
 */
using UnityEngine;
using System.Collections;

public class SpecialEffectsController : Singleton<SpecialEffectsController> {
	
	public Hashtable specialEffectsHashTable = new Hashtable();
	
	// Use this for initialization
	void Start () 
	{
		DontDestroyOnLoad(transform.gameObject);
		
		for(int i = 1; i <= Singleton<ItemsList>.Instance.getItemsCount(); i++)
		{
			if(!Singleton<ItemsList>.Instance.isMulti(i))
			{
				loadSpecialEffect(Singleton<ItemsList>.Instance.getItemDetails(i).prefabName);
			}
		}
		
		loadSpecialEffect("power");
		loadSpecialEffect("power_dark");
		loadSpecialEffect("basic_fireball"); // fire armor
		loadSpecialEffect("basic_fireball_dark"); // fire armor
		loadSpecialEffect("death_spirit");
		
		loadSpecialEffect("teleport_thunder");
		
		loadSpecialEffect("summon_hero");
		
		loadSpecialEffect("mini_game_bomb");
		
        loadSpecialEffect("FootSmoke");
		
		
		loadSpecialEffect("hero_upgrade");
	}
	
	void loadSpecialEffect(string pSpecialEffectName)
	{
		// A missing prefab makes Resources.Load return null, and Instantiate then throws.
		GameObject specialEffectGO = Instantiate(Resources.Load("Effect/EffectsPrefabs/"+pSpecialEffectName, typeof(GameObject))) as GameObject;
		specialEffectGO.transform.parent = transform;
		specialEffectGO.SetActive(false);
		specialEffectsHashTable[pSpecialEffectName] = specialEffectGO;
	}
	
	
	public GameObject getSpecialEffectNewCopy(string pSpecialEffectName)
	{
		// An unknown name gives null and Instantiate throws; the clone copies the template's
		// inactive state, hence SetActive, and is not parented here, so the caller places and
		// destroys it.
		GameObject newCopy = Instantiate<GameObject>(specialEffectsHashTable[pSpecialEffectName] as GameObject);
		newCopy.SetActive(true);
		return newCopy;
	}
	
}
