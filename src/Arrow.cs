using UnityEngine;

/// <summary>
/// The car's arrow. While enabled it turns toward Target on the ground plane.
/// </summary>
public class Arrow : MonoBehaviour {

    public Transform Target;

    // Update is called once per frame
    void Update () {
        if (Target != null)
            transform.LookAt(new Vector3(Target.position.x, transform.position.y, Target.position.z));
    }
}
