/*
 * Tracks whether the player car is inside this trigger through the public carIn flag, which is set
 * on entry and cleared on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceOfPedestrian : MonoBehaviour
{

    [HideInInspector]
    public bool carIn = false;

    private float loading = 0f;
    private float loadingMaxWidth = 426f;
    private float MaxLoading = 4f;

    void OnTriggerEnter(Collider c)
    {
        // Counting only the first collider on a Player-tagged object keeps extra colliders from
        // toggling the flag.
        if (c == c.gameObject.GetComponents<Collider>()[0] && c.GetComponent<Collider>().tag == "Player")
            carIn = true;
    }

    void OnTriggerExit(Collider c)
    {
        if (c == c.gameObject.GetComponents<Collider>()[0] && c.GetComponent<Collider>().tag == "Player")
            carIn = false;
    }
}
