using UnityEngine;

/// <summary>
/// One shared instance per type: the one in the scene, else a new GameObject holding T, kept
/// across scene loads. The first read caches it, so an object that reads Instance and then
/// deactivates itself stays the instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject singleton = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singleton);
					instance = singleton.AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
