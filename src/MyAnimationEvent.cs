/*
 * At runtime this adds an event at 0.05 s to the first controller clip named makeMachine_1. That
 * event calls addAutoEvent, which, like anifinishEvent, restarts makeMachine_1daiji from its
 * beginning.
 */
using UnityEngine;

public class MyAnimationEvent : MonoBehaviour
{
    Animator ani;
    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    public void addAniEvent()
    {
        AnimationClip[] _clips = ani.runtimeAnimatorController.animationClips;
        for (int i = 0; i < _clips.Length; ++i)
        {
            if (string.Equals(_clips[i].name, "makeMachine_1"))
            {
                // Nothing checks for an existing event, so repeated calls add duplicates.
                AnimationEvent _event = new AnimationEvent();
                _event.functionName = "addAutoEvent";
                _event.time = 0.05f;
                _clips[i].AddEvent(_event);
                break;
            }
        }
        ani.Rebind();
    }

    void anifinishEvent()
    {
        ani.Play("makeMachine_1daiji", 0, 0);
    }

    void addAutoEvent()
    {
        ani.Play("makeMachine_1daiji", 0, 0);
    }
}
