/*
 * Closes any colliding object tagged Pest through its PestItemLife component when a 2D collision
 * begins.
 */
using UnityEngine;

public class CheckPest : MonoBehaviour
{

    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.transform.tag == "Pest")
        {
            PestItemLife life = other.transform.GetComponent<PestItemLife>();
            life.CloseItem();
        }
    }
}
