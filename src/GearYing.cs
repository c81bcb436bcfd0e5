/*
 * Rotates its transform about z at velocity divided by radius, converted to degrees per second.
 */
using DG.Tweening;
using UnityEngine;

public class GearYing : Mechanism
{
    private float angular;
    public float radius = 0.74f;
    void Awake()
    {
      
    }
    public override void Drive()
    {
        angular = velocity / radius * (180 / Mathf.PI);
        transform.Rotate(Vector3.forward, angular * Time.deltaTime, Space.Self);
    }
}
