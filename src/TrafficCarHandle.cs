using UnityEngine;

/// <summary>
/// A traffic car: drives forward at speed km/h while the race moves; in two-way mode (GameMode 1) a car
/// left of x = 0 comes the other way.
/// </summary>
public class TrafficCarHandle : MonoBehaviour
{
    public float speed;

    void Update()
    {
        GameManager gm = GameManager.instance;
        if (gm == null || gm.presentstate != GameManager.PlayerStates.move)
        {
            return;
        }
        float direction = gm.GameMode == 1 && transform.position.x < 0 ? -1 : 1;
        transform.position = transform.position + Vector3.forward * (direction * speed / 3.6f * gm.unitConversion * Time.deltaTime);
    }
}
