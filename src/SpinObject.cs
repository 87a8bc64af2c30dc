/*
 * Rotates the object every frame by Rotate times Speed degrees per second.
 */
using UnityEngine;

public class SpinObject : MonoBehaviour
{
    public Vector3 Rotate;
    public float Speed = 1;

    void LateUpdate()
    {
        transform.Rotate(Rotate * Time.deltaTime * Speed);
    }
}
