using UnityEngine;
using System;

/// <summary>
/// Replays the last requested clip on enable from the last recorded time, which covers play
/// requests made while inactive: a clip requested then starts from its beginning.
/// </summary>
public class ControlAnimation : MonoBehaviour
{
    string aniName = String.Empty;
    private Animator ani;
    private AnimatorStateInfo aniStateInfo;
    private float curNormalizedTime;
    private bool isplayIng;
    private float playTime;
    private Action<int> callBack;

    void Awake()
    {
        ani = GetComponent<Animator>();
        isplayIng = false;
    }

    public void init(Action<int> bk) {
        callBack = bk;
    }

    /// <summary>
    /// Leaves the speed unchanged. When the object is inactive only the name is stored, and
    /// OnEnable starts it from its beginning.
    /// </summary>
    public void play(string aniName) {
        this.aniName = aniName;
        playTime = 0;
        isplayIng = true;
        if (gameObject.activeInHierarchy)
        {
            ani.Play(aniName, 0, 0);
        }
    }

    public void play(string aniName, float speed)
    {
        ani.speed = speed;
        isplayIng = true;
        this.aniName = aniName;
        playTime = 0;
        if (gameObject.activeInHierarchy)
        {
            ani.Play(aniName, 0, 0);
        }
    }

    public void changeSpeed(float speed)
    {
        ani.speed = speed;
    }

    public void pause()
    {
        ani.speed = 0;
    }

    public void resume()
    {
        ani.speed = 1;
    }

    public void rePlay()
    {
        ani.speed = 1;
    }


    /// <summary>
    /// Shows the first frame frozen. Speed stays 0 until resume, changeSpeed or the play overload
    /// with speed.
    /// </summary>
    public void stopFirstFrame(string name)
    {
        ani.Play(name,0,0);
        isplayIng = false;
        ani.speed = 0;
    }

    public bool isPlaying(string name)
    {
        // Compares the clip name, not the state name. An empty clip list makes the [0] index
        // throw.
        return ani.GetCurrentAnimatorClipInfo(0)[0].clip.name == name;
    }

    private void Update()
    {
        if (isplayIng)
        {
            playTime = ani.GetCurrentAnimatorStateInfo(0).normalizedTime;
        }
    }

    void OnEnable() {
        if (aniName != String.Empty)
        {
            ani.Play(aniName, 0, playTime);
        }
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// Reached by an animation event, so init must have set callBack before the clip ends. It
    /// always passes 0.
    /// </summary>
    void anifinishEvent()
    {
        isplayIng = false;
        callBack(0);
    }
}
