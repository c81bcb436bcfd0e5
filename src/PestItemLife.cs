/*
 * A pest rides a belt and then fades out. Birth readies it for reuse, FixedUpdate counts 20
 * seconds before starting its alpha and scale tweens, and Update waits 2 more seconds before
 * CloseItem pools it and removes it from its belt. While in use it is kept inside fixed bounds on
 * the belt.
 */
using UnityEngine;

public class PestItemLife : Mechanism {
    public int id;
    private HCTweenSpriteAlpha al;
    private HCTweenScale sc;
    private SpriteRenderer spriteR;
    private Coroutine Gone;
    private bool isCount;
    /// <summary>
    /// Elapsed life in seconds; Birth sets it to 0 before counting starts.
    /// </summary>
    private float time = 10f;
    private float RemovePestTime = 2f;
    private BeltEngine beltEnIn;
    private bool isCaculateTime;
    private bool isUse;
    private void Awake()
    {
        sc = GetComponent<HCTweenScale>();
        al = GetComponent<HCTweenSpriteAlpha>();
        spriteR = transform.Find("Sprite").GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Resets every life field so a pooled pest starts a fresh 20 s life, with its tweens paused
    /// and its scale restored.
    /// </summary>
    public void Birth(int idNum, BeltEngine bEngine)
    {
        id = idNum;
        spriteR.sprite = GameUIMgr.getInst().pestUI.icons[idNum];
        transform.localScale = Vector2.one;
        spriteR.color = new Color(255f,255f,255f,255f);
        beltEnIn = bEngine;
        al.HctStatePause();
        sc.HctStatePause();
        isCount = true;
        time = 0f;
        isUse = true;
        isCaculateTime = false;
        RemovePestTime = 2f;
    }

	void Update () {
        if (isCaculateTime)
        {
            RemovePestTime -= Time.deltaTime;
            if (RemovePestTime <= 0f)
            {
                isCaculateTime = false;
                RemovePestTime = 2f;
                OpenUIEffect();
            }
        }
    }

    private void FixedUpdate()
    {
        if (isCount)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so this counts game time.
            time += Time.deltaTime;
            if (time >= 20f)
            {
                time = 0f;
                isCount = false;
                // An inactive pest skips the fade and the countdown that follows, so it stays
                // until something else closes it.
                if (gameObject.activeSelf)
                {
                    al.PlayForward();
                    sc.PlayForward();
                    isCaculateTime = true;
                }
                
            }
        }

        if (isUse)
        {
            // Holds the pest at local y -0.65 or above, and pulls it back to x 3.75 once it passes
            // 3.8.
            if (transform.localPosition.y < -0.65f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, -0.65f, transform.localPosition.z);
            }
            if (transform.localPosition.x > 3.8f)
            {
                transform.localPosition = new Vector3(3.75f, transform.localPosition.y, transform.localPosition.z);
            }
        }
    }

    // A grinder that takes the pest stops it before pooling it: its life ends there, so it is pooled once.
    public override void stop()
    {
        base.stop();
        isCount = false;
        isUse = false;
    }

    /// <summary>
    /// Reached when the 2 s wait after the fade ends; it only closes the pest.
    /// </summary>
    private void OpenUIEffect()
    {
        CloseItem();
    }

    public void CloseItem()
    {
        isCount = false;
        // Only a pest in use is pooled and removed from its belt (pooled pests stay active), so a
        // second call does nothing.
        if (isUse)
        {
            isUse = false;
            MyPool.getInst().addPoolItem(prefabName, this, 1);
            beltEnIn.removeMechanism(this);
        }
    }

}
