/*
 * An empty MonoBehaviour whose only member is a parameterless constructor that does nothing.
 */
using UnityEngine;

public class MagicController : MonoBehaviour
{
	public MagicController()
	{
	}
}
