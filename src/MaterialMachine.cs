/*
 * Drops one item onto the engine's input belt at a fixed rate while running, through a coroutine
 * loop that waits oneTime seconds between calls to createItem; it also removes the moreItemClone
 * object once the engine's item total falls below 18.
 */
using System.Collections;
using UnityEngine;

public class MaterialMachine : Mechanism
{
    private int _createCountMinute = 60;
    private float oneTime = .2f;
    public int createCountMinute
    {
        set
        {
            _createCountMinute = value;
            // Seconds between items: 60 per minute gives 1 s, 120 gives 0.5 s.
            oneTime = 60f / _createCountMinute;
        }
        get
        {
            return _createCountMinute;
        }
    }
    private Animator ani;

    private int aniIndex;
    private string aniName = "materialMachine";
    public Transform moreItemClone;
    private void Awake()
    {

    }
	private void Start ()
    {
        // Recomputes the interval from the default 60 per minute, so the 0.2 s start value becomes
        // 1 s.
        oneTime = 60f / createCountMinute;
        getEngine();
    }
    public override void play()
    {
        isRun = true;
        if (gameObject.activeInHierarchy)
        {
            // One loop at a time: a loop still running from an earlier play is stopped first.
            StopCoroutine("createNew");
            StartCoroutine("createNew");
        }
    }
    private IEnumerator createNew()
    {
        for (; ; )
        {
            yield return new WaitForSeconds(oneTime);
            createItem();
        }
    }
    /// <summary>
    /// Does nothing unless the engine allows a new item; the item appears 0.25 units below the
    /// machine.
    /// </summary>
    public void createItem()
    {
        if (engine.canCreateItem())
        {
            if (isRun)
            {
                engine.createInItemToBeltIn(new Vector3(transform.position.x, transform.position.y - 0.25f, 0));
            }

            if (moreItemClone != null)
            {
                int sum = engine.getTotalItemNum();
                // After Destroy, Unity's null check on moreItemClone turns true, so this happens
                // once.
                if (sum < 18)
                    Destroy(moreItemClone.gameObject);
            }
        }
    }
    public void setAnimationIndex(int index)
    {
        aniIndex = index;
        // Only index 0 keeps the plain name and any other index gives the red one, but only index
        // 1 restarts the loop.
        aniName = (index == 0) ? "materialMachine" : "materialMachine_red";
        if (aniIndex == 1)
        {
            StopCoroutine("createNew");
            play();
        }
    }
}
