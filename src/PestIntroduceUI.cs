/*
 * Detail panel for one pest. Init finds the child widgets and hooks up the buttons. Open fills in
 * the name, icon, earnings, level, fragment progress and planet text for an id. LevelUp upgrades
 * through GameMgr, then reopens the same id to refresh the panel. Close hides the panel and
 * returns the pest UI to its first panel. Init must run before Open, since every widget field is
 * assigned there.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonWorkFlow;

public class PestIntroduceUI : MonoBehaviour
{

    private Text pestName;
    private Image icon;
    private Text price;
    private Text introduce;
    private Text level;

    private RectTransform progressBar;
    private Text experience;

    private Image plane;
    private Text introducePlane;
    private Text levelUpText;


    private Button levelUp;
    private Button exit;
    private Image leveluoTex;
    private Image bar;

    private Sprite[] icons = new Sprite[maxPestid];

    private int thisId = 0;

    /// <summary>
    /// Language text ids are these bases plus the pest id, e.g. id 3 gives name 92, description 104
    /// and planet text 116.
    /// </summary>
    private const int languageNameId = 89;
    private const int languageIntroduceId = 101;
    private const int languagePlane = 113;

    /// <summary>
    /// Sizes the icons array to 12 entries in its initializer and bounds the Init loop.
    /// </summary>
    private const int maxPestid = 12;

    public void Init()
    {
        pestName    = transform.Find("name").GetComponent<Text>();
        icon        = transform.Find("icon").GetComponent<Image>();
        price       = transform.Find("price").GetComponent<Text>();
        introduce   = transform.Find("introduce").GetComponent<Text>();
        level       = transform.Find("level").GetComponent<Text>();

        progressBar = transform.Find("progressBar").GetComponent<RectTransform>();
        experience  = transform.Find("experience").GetComponent<Text>();

        plane       = transform.Find("plane").GetComponent<Image>();
        introducePlane = transform.Find("introducePlane").GetComponent<Text>();

        levelUp     = transform.Find("levelUp").GetComponent<Button>();
        exit        = transform.Find("exit").GetComponent<Button>();
        leveluoTex = transform.Find("leveluoTex").GetComponent<Image>();
        bar = progressBar.GetComponent<Image>();
        levelUpText = levelUp.GetComponent<Text>();

        for (int i = 0; i < maxPestid; i++)
        {
            // Atlas sprite names are 1-based, so entry 0 holds quality_1.
            icons[i] = PPTextureManage.getInstance().LoadAtlasSprite("Icon/pest/PestItem", "quality_" + (i + 1));
        }

        levelUp.onClick.AddListener(LevelUp);
        exit.onClick.AddListener(Close);
    }

    private void SetBar(int fragment, int lvUpNeedFragment)
    {
        // A ratio of at least 1, or a need of -1, gives the full-bar sprite at the full width of
        // 170. Otherwise, e.g. 34 of 68 gives a width of 85 with the partial sprite. The negative
        // ratio from -1 is discarded when value is set to 1.
        float value = (float)fragment / (float)lvUpNeedFragment;
        if (lvUpNeedFragment == -1 || value >= 1)
        {
            bar.sprite = Resources.Load("Icon/pest/quality_bar1", typeof(Sprite)) as Sprite;
            value = 1;
        }
        else
        {
            bar.sprite = Resources.Load("Icon/pest/quality_bar2", typeof(Sprite)) as Sprite;
        }

        progressBar.sizeDelta = new Vector2(value * 170, 50);
    }

    /// <summary>
    /// 打开界面，初始化界面
    /// </summary>
    public void Open(int id)
    {
        thisId = id;
        PestInfo pestInfo = GameMgr.getInst().getPestInfo(thisId);
        int lvUpNeedFragment = GameMgr.getInst().GetLvUpNeedfragment(thisId);
        //名字
        GameDataMgr.getInst().setLanguageTxt(pestName, languageNameId + thisId);
        //图标
        icon.sprite = GameUIMgr.getInst().pestUI.icons[thisId];
        icon.SetNativeSize();
        //售价
        price.text = GameDataMgr.getInst().getLanguageTxt(59) +"+"+ (pestInfo.earnings* 100f).ToString() + "%";
        //描述
        GameDataMgr.getInst().setLanguageTxt(introduce, languageIntroduceId + thisId);
        level.text = "lv" + pestInfo.level;
        SetBar(pestInfo.Fragment, lvUpNeedFragment);
        // A need of -1 shows text 4 on both sides of the slash instead of a count.
        if (lvUpNeedFragment == -1)
        {
            experience.text =  GameDataMgr.getInst().getLanguageTxt(4).ToString()+"/"+ GameDataMgr.getInst().getLanguageTxt(4).ToString();
        }
        else
        {
            experience.text = (pestInfo.Fragment + "/" + lvUpNeedFragment).ToString();
        }
        //添加星球
        plane.sprite = GameMgr.getInst().icons[thisId];
        //添加星球介绍
        GameDataMgr.getInst().setLanguageTxt(introducePlane, languagePlane + thisId);
        //碎片是否足够并且没有满级
        bool isLvUp = GameMgr.getInst().isCanLvUp(thisId);
        //升级按钮
        if (isLvUp)
        {
            levelUp.interactable = true;
            levelUpText.text = GameDataMgr.getInst().getLanguageTxt(2);
            leveluoTex.color = Color.white;
        }
        else
        {
            levelUp.interactable = false;
            //满级的字样
            if (GameMgr.getInst().getPestInfo(thisId).level < 10)
            {
                levelUpText.text = GameDataMgr.getInst().getLanguageTxt(2);
            }
            else
            {
                levelUpText.text = GameDataMgr.getInst().getLanguageTxt(4);
            }
            leveluoTex.color = Color.grey;
        }
    }

    /// <summary>
    /// 点击升级按钮
    /// </summary>
    public void LevelUp()
    {
        // The condition is checked again at click time rather than relying on the button state.
        bool isLvUp = GameMgr.getInst().isCanLvUp(thisId);
        //满足升级条件
        if (isLvUp)
        {
            //升级
            GameMgr.getInst().lvUp(thisId);
            //界面信息更新
            Open(thisId);
            GameUIMgr.getInst().pestUI.UpdateTopPanelInfo();
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        GameUIMgr.getInst().pestUI.OpenFirstPanel();
    }
}
