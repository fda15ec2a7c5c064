using UnityEngine;

/// <summary>
/// On each painted body part: takes the "OnSetColor" message and paints its own material's "_BaseColor".
/// </summary>
public class BodyPartColor : MonoBehaviour
{
    void OnSetColor(Color color)
    {
        GetComponent<Renderer>().material.SetColor("_BaseColor", color);
    }
}
