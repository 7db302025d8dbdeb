/*
 * Draws two fixed immediate-mode GUI labels on every GUI pass.
 */
using UnityEngine;

public class NavMesh_UI : MonoBehaviour
{

    void OnGUI()
    {
        GUILayout.Label("Basic Animator Controller, with NavMesh");
        GUILayout.Label("Press Left mouse button to select a destination");
    }
}
