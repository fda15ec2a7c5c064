using UnityEngine;

/// <summary>
/// The race camera (camera1): follows target at the bike's camera settings; while cameraMoveForvard it
/// stops following and glides on forward.
/// </summary>
public class CameraHandler : MonoBehaviour
{
    public static CameraHandler instance;

    public GameObject target;
    public bool cameraMoveForvard;
    public float ForwardSpeed = 10;

    void Awake()
    {
        instance = this;
    }

    void LateUpdate()
    {
        if (cameraMoveForvard)
        {
            transform.position = transform.position + Vector3.forward * (ForwardSpeed * Time.deltaTime);
        }
        else if (target != null)
        {
            transform.position = target.transform.position + Constant.Camera_Offset + new Vector3(0, Constant.Camera_Height, -Constant.Camera_Distance);
            transform.rotation = Quaternion.Euler(Constant.Camera_x_angle, 0, 0);
        }
    }
}
