/*
 * Flags when the player car enters this trigger. Once the car inside has slowed to 2 speed units
 * or less, it sends "CarInPetrol" to GameManager once per entry.
 */
using UnityEngine;

public class PetrolArea : MonoBehaviour
{
    public bool carIn = false;

    // Use this for initialization
    void Start()
    {

    }

    void OnTriggerEnter(Collider c)
    {
        // Counting only the object's first collider, when tagged Player, keeps extra colliders on
        // the car from flipping the flag again.
        if (c == c.gameObject.GetComponents<Collider>()[0] && c.GetComponent<Collider>().tag == "Player")
            carIn = true;
    }

    void OnTriggerExit(Collider c)
    {
        if (c == c.gameObject.GetComponents<Collider>()[0] && c.GetComponent<Collider>().tag == "Player")
            carIn = false;
    }
    // Update is called once per frame
    void Update()
    {
        if (carIn && Mathf.Abs(GameManager.instance.PlayerCar.GetComponent<EVP.VehicleController>().speed) <= 2f)
        {
            GameManager.instance.ButtonEvents("CarInPetrol");
            carIn = false;
        }
    }
}
