/*
 * Plays a one-shot effect showing the ice cream sprite for an id, then destroys itself 2.3 seconds
 * after init.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenNewBeltEffectUI : MonoBehaviour {

    public Animation ani;
    public Image creamImg;

	void Start () {
	
	}

    /// <summary>
    /// 初始化
    /// </summary>
    public void init(int id)
    {
        // The path is built from the id, e.g. id 4 loads Icon/cream/icecream_4.
        creamImg.sprite = Resources.Load("Icon/cream/icecream_" + id, typeof(Sprite)) as Sprite;
        ani.Play();
        Invoke("OnDestroyDelay", 2.3f);
    }

    /// <summary>
    /// 删除自己
    /// </summary>
    private void OnDestroyDelay() {
        Destroy(gameObject);
    } 
}
