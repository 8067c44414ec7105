/*
 * Applies meshEnableOnStart to the MeshRenderer, optionally destroys the mesh filter and renderer,
 * then removes itself so this runs only once.
 */
using UnityEngine;

public class EnableMeshOnStart : MonoBehaviour {
    public bool destroyMeshOnStart;
    public bool meshEnableOnStart = true;
    // Use this for initialization
    void Start() {
        GetComponent<MeshRenderer>().enabled = meshEnableOnStart;
        if (destroyMeshOnStart) {
            Destroy(GetComponent<MeshFilter>());
            Destroy(GetComponent<MeshRenderer>());
        }
        Destroy(this);
    }
}
