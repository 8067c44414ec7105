// Stand-in for the Standard Assets' water (UnityStandardAssets.Water.Water): it holds the layers it
// would reflect and refract; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.Water
{
	public class Water : MonoBehaviour
	{
		public LayerMask reflectLayers = -1;
		public LayerMask refractLayers = -1;
	}
}
