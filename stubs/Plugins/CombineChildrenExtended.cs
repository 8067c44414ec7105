// Stand-in for CombineChildrenExtended, the mesh-combining script: Combine gives the object one
// renderer for its children's meshes (a blank combined mesh with the first child's material), as
// the combined mesh the children's renderers are then removed for; nothing is drawn.
using UnityEngine;

public class CombineChildrenExtended : MonoBehaviour
{
	public void Combine()
	{
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
		MeshFilter first = null;
		foreach (MeshFilter f in filters) if (f.gameObject != gameObject) { first = f; break; }
		if (first == null || GetComponent<MeshFilter>() != null) return;
		gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Combined Mesh" };
		Renderer source = first.GetComponent<Renderer>();
		MeshRenderer combined = gameObject.AddComponent<MeshRenderer>();
		if (source != null) combined.sharedMaterial = source.sharedMaterial;
	}
}
