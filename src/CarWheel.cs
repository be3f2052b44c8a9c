/*
 * Spins every assigned wheel each physics step about its local back axis, at a rate proportional
 * to Game.moveSpeed.z.
 */
using UnityEngine;

public class CarWheel : MonoBehaviour
{
    public Transform[] wheels;

    void FixedUpdate()
    {
        float deltaRotate = Time.fixedDeltaTime * Game.moveSpeed.z * 0.15f;
        for (int i = wheels.Length - 1; i >= 0; i--)
        {
            wheels[i].RotateAroundLocal(Vector3.back, deltaRotate);
        }
    }
}
