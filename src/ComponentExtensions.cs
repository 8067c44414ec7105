using UnityEngine;

public static class ComponentExtensions
{
	/// <summary>
	/// The component of type T on the same GameObject, added first if there is none.
	/// </summary>
	public static T GetOrAddComponent<T>(this Component child) where T : Component
	{
		T result = child.GetComponent<T>();
		if (result == null)
		{
			result = child.gameObject.AddComponent<T>();
		}
		return result;
	}
}
