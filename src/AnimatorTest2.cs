/*
 * Test behaviour that moves the object 5 units up over 10 seconds with DOTween and plays creamAni1
 * at 0.2 speed from an on-screen button. While playing, it samples the state's normalized time
 * each frame so that re-enabling resumes from there.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatorTest2 : MonoBehaviour
{
    private Animator ani;
    private bool isPlaying;
    private float normalTime;
    void Awake()
    {
        ani = GetComponent<Animator>();
        float y = transform.position.y + 5;
        transform.DOMoveY(y, 10);
    }

    private void Update()
    {
        // Sampling stops once anifinishEvent clears the flag, so normalTime keeps the last sampled
        // value.
        if (isPlaying)
        {
            normalTime = ani.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 100, 60), "play"))
        {
            ani.speed = 0.2f;
            ani.Play("creamAni1", 0, 0);
            isPlaying = true;
        }
    }

    void OnDisable()
    {
        Debug.Log(">>>>OnDisable normalizedTime:" + ani.GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    void OnEnable()
    {
        Debug.Log(">>>>OnEnable normalizedTime:" + normalTime);
        // Zero means nothing was sampled yet, so no replay is forced.
        if (normalTime > 0)
        {
            ani.Play("creamAni1", 0, normalTime);
        }
    }

    public void anifinishEvent()
    {
        isPlaying = false;
    }
}
