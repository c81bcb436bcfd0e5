/*
 * Turns the transform about its z axis at the angular speed that the linear velocity gives for the
 * set radius. State 1 shows the Gear_speed child, and any other state hides it.
 */
using DG.Tweening;
using UnityEngine;

public class Gear : Mechanism
{
    private float angular;
    private Transform speedSp;
    public float radius = 0.74f;
    void Awake()
    {
        speedSp = transform.Find("Gear_speed");
        speedSp.gameObject.SetActive(false);
    }
    public override void Drive()
    {
        // velocity / radius is in radians per second, and the factor converts it to degrees. With
        // velocity 0.74 and radius 0.74 this is about 57.3 degrees per second.
        angular = velocity / radius * (180 / Mathf.PI);
        transform.Rotate(Vector3.forward, angular * Time.deltaTime, Space.Self);
    }
    public override void changeState(int state)
    {
        if (state == 1)
        {
            speedSp.gameObject.SetActive(true);
        }
        else
        {
            speedSp.gameObject.SetActive(false);
        }
    }
}
