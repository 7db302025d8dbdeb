/*
 * Each frame while isReady is set, keeps this object directly above Target, height units up,
 * copying position only.
 */
using UnityEngine;

public class Point : MonoBehaviour {

    public Transform Target;
    public float height;
    public bool isReady;

    // Update is called once per frame
    void Update () {
        if (isReady)
            transform.position = new Vector3(Target.position.x, Target.position.y + height, Target.position.z);
    }
}
