/*
 * Replays one of two Animator states from the start on layer 0: state 1 gives "huosai_1", and any
 * other state gives "huosai".
 */
using UnityEngine;

public class Huosai : Mechanism
{
    Animator ani;
    void Awake()
    {
        ani = GetComponent<Animator>();
    }
    public override void changeState(int state)
    {
        if (state == 1)
        {
            // Normalized time 0 restarts the clip even if that state is already playing.
            ani.Play("huosai_1", 0, 0f);
        }
        else
        {
            ani.Play("huosai", 0, 0f);
        }
    }
}
