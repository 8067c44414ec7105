/*
 * Spawns one enemy prefab, loaded from Resources by a name picked from randomEnemiesList, at this
 * object's position and under its parent. A counter shared by all spawners advances by 1 to 9 on
 * each spawn, so for example a counter of 7 with 3 names picks index 1. Non-boss spawners destroy
 * themselves at once. Boss spawners unparent the monster, hide it at 0.5 s with a zero scale, then
 * at 3 s activate it, restore its scale and summon it before destroying themselves.
 */
using UnityEngine;

public class RandomEnemySpawner : MonoBehaviour
{
    public string[] randomEnemiesList;
    public bool isForBoss;

    private GameObject randomEnemyGO;
    private Vector3 prevScale;

    private static int enemySelectedCounter = 0;
	private void Start ()
	{        
        enemySelectedCounter += Random.Range(1, 10);
        int enemyIndex = enemySelectedCounter % randomEnemiesList.Length;
        string enemyType = randomEnemiesList[enemyIndex];
        
        randomEnemyGO = Instantiate(Resources.Load("Characters/Monestors/Prefabs/" + enemyType, typeof(GameObject))) as GameObject;
        randomEnemyGO.transform.position = transform.position;
        randomEnemyGO.transform.parent = transform.parent;
        
        if (isForBoss)
        {
            randomEnemyGO.transform.parent = null;
            prevScale = randomEnemyGO.transform.localScale;
            Invoke("setMonsterScaleToZero", .5f);
            Invoke("bossInitMonster", 3.0f);
        }
        else {
            Destroy(gameObject);
        }
	}
    
    public void setMonsterScaleToZero() {
        randomEnemyGO.transform.localScale = Vector3.zero;
    }
    
    public void bossInitMonster() {
        GameController.Instance.monestorActivated(randomEnemyGO.GetComponent<Character>());
        // Any pending SummonMonsterToGround invoke is cancelled before the direct call, so the
        // summon happens at this moment.
        randomEnemyGO.GetComponent<Character>().CancelInvoke ("SummonMonsterToGround");
        randomEnemyGO.transform.localScale = prevScale;
        randomEnemyGO.GetComponent<Character>().SummonMonsterToGround();
        Destroy(gameObject);
    }
}
