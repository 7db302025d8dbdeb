/*
 * Merges the meshes of this object's children into one new child mesh during the editor's gizmo
 * pass. Two inspector flags act as one-shot triggers, and each one clears itself after it runs.
 * Setting isStart combines the active child meshes in world space and creates CombinedMesh and
 * OldMeshs children. It then moves the original children into OldMeshs and deactivates that
 * folder. Setting ForColliders hides the renderers under OldMeshs.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshCombine : MonoBehaviour {
    public bool isStart;

    public bool ForColliders;

    // Use this for initialization
    void Start () {
		
	}

    void OnDrawGizmos()
    {
        // Both branches turn the renderer off, so every child of OldMeshs is hidden whether or not
        // it has a BoxCollider.
        if (ForColliders)
        {
            for (int i = 0; i < transform.FindChild("OldMeshs").childCount; i++)
            {
                if (transform.FindChild("OldMeshs").GetChild(i).GetComponent<BoxCollider>())
                {
                    transform.FindChild("OldMeshs").GetChild(i).GetComponent<MeshRenderer>().enabled = false;
                }
                else
                {
                    transform.FindChild("OldMeshs").GetChild(i).GetComponent<MeshRenderer>().enabled = false;
                }
            }
            ForColliders = false;
        }
        if (isStart)
        {
            // The filters are gathered before the two new objects exist, so the result never
            // contains its own mesh.
            MeshFilter[] meshFilters = transform.GetComponentsInChildren<MeshFilter>();
            CombineInstance[] combine = new CombineInstance[meshFilters.Length];
            for (int i = 0; i < meshFilters.Length; i++)
            {
                combine[i].mesh = meshFilters[i].sharedMesh;
                // localToWorldMatrix puts the vertices in world space. The new object is created
                // at the world origin and keeps that placement when parented, so the merged mesh
                // lines up with the originals.
                combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            }
            GameObject folder = new GameObject("OldMeshs");
            GameObject combineMesh = new GameObject("CombinedMesh");
            combineMesh.transform.SetParent(transform);
            folder.transform.SetParent(transform);
            combineMesh.AddComponent<MeshFilter>();
            combineMesh.AddComponent<MeshRenderer>();
            combineMesh.GetComponent<MeshFilter>().sharedMesh = new Mesh();
            combineMesh.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(combine);
            List<GameObject> children = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name != "CombinedMesh" && transform.GetChild(i).name != "OldMeshs")
                {
                    children.Add(transform.GetChild(i).gameObject);
                }
            }
            // The first remaining child's material is used for the whole merged mesh, so at least
            // one other child is expected.
            combineMesh.GetComponent<MeshRenderer>().sharedMaterial = children[0].GetComponent<MeshRenderer>().sharedMaterial;
            for (int i = 0; i < children.Count; i++)
            {
                children[i].transform.SetParent(folder.transform);
            }
            folder.SetActive(false);
            isStart = false;
        }
    }
}
