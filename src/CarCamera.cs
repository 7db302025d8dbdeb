using UnityEngine;

/// <summary>
/// The follow camera. While enabled it stays behind and above playerCar, looking at it.
/// </summary>
public class CarCamera : MonoBehaviour {

    public Transform playerCar;
    public float distance = 6f;
    public float height = 3f;

    void LateUpdate () {
        if (playerCar == null)
            return;
        transform.position = playerCar.position - playerCar.forward * distance + Vector3.up * height;
        transform.LookAt(playerCar.position);
    }
}
