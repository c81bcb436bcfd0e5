/*
 * One pest cell in a list. Init finds its icon, lock icon, fragment text and slider, and starts
 * the cell locked. SetItemInfo then fills in the fragment count and progress, and swaps in the
 * real icon once the pest has any fragments or a level.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class PestItems : MonoBehaviour
 {
    [HideInInspector]
    public Image Icon, unlockIcon;
    [HideInInspector]
    public Text Experience;

    private Image bar;

    Slider barSlider;
     
    /// <summary>
    /// 害虫数量
    /// </summary>

    private const int AllPestNum = 12;

    public void Init()
    {
        Icon = this.transform.Find("icon").GetComponent<Image>();
        unlockIcon = this.transform.Find("unlockIcon").GetComponent<Image>();
        Experience = this.transform.Find("experience").GetComponent<Text>();
        barSlider = transform.Find("Slider").GetComponent<Slider>();
        bar = barSlider.transform.Find("Background/Fill").GetComponent<Image>();
        Icon.gameObject.SetActive(false);
        unlockIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Drives the slider with the 0 to 1 ratio fragment/lvUpNeedFragment, e.g. 3 of 12 gives 0.25
    /// with the partial sprite. A need of -1 or a full ratio gives 1 with the full-bar sprite.
    /// </summary>
    private void SetBar(int fragment, int lvUpNeedFragment)
    {
        float value = (float)fragment / (float)lvUpNeedFragment;

        // -1 is checked first because dividing by it yields a negative ratio.
        if (lvUpNeedFragment == -1)
        {
            bar.sprite = Resources.Load("Icon/pest/quality_bar1", typeof(Sprite)) as Sprite;
            value = 1;
        }
        else if (value >= 1)
        {
            bar.sprite = Resources.Load("Icon/pest/quality_bar1", typeof(Sprite)) as Sprite;
            value = 1;
        }
        else
        {
            bar.sprite = Resources.Load("Icon/pest/quality_bar2", typeof(Sprite)) as Sprite;
        }

        barSlider.value = value;
    }

    /// <summary>
    /// 初次设置Icon,碎片图标
    /// </summary>
    public void SetItemInfo(Sprite sp, int id, int fragment, int lvUpNeedFragment,int level)
    {
        //设置碎片的进度
        //此处碎片的逻辑处理
        if (lvUpNeedFragment == -1)
        {
            // A need of -1 shows only text 4, with no count.
            Experience.text = GameDataMgr.getInst().getLanguageTxt(4).ToString();
        }
        else
        {
            Experience.text = fragment.ToString() + "/" + lvUpNeedFragment.ToString();
        }
        SetBar(fragment, lvUpNeedFragment);

        // When both are zero the lock icon stays. Any fragment or level shows the sprite at native
        // size.
        if (fragment == 0 && level == 0)
        {
            Icon.gameObject.SetActive(false);
            unlockIcon.gameObject.SetActive(true);
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.sprite = sp;
            Icon.SetNativeSize();
            unlockIcon.gameObject.SetActive(false);
        }
    }


    //测试时候所用
    void OnCollisionEnter2D(Collision2D other)
    {
        Debug.LogError(other.transform.name);
    }
}
