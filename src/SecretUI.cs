/*
 * Runs the privacy prompt and the data-management panel. showStart stores a callback that runs
 * when the player accepts, and clickBtn handles every button through an integer code that can
 * continue, show a confirm step, toggle text, quit, erase saved preferences or close.
 */
using UnityEngine;
using CommonWorkFlow;
using System;
using UnityEngine.UI;

public class SecretUI : BaseUI
{
    public GameObject startUI;

    public GameObject dataMgrUI;
    /// <summary>
    /// Set by showStart; clickBtn codes 0 and 2 invoke it, so showStart must run before those
    /// buttons can be pressed.
    /// </summary>
    System.Action thisAtion;



    void Start()
    {


    }

    public void showStart(System.Action ation)
    {
        thisAtion = ation;
        startUI.SetActive(true);
        dataMgrUI.SetActive(false);
        // Each start resets to the first question so a previous confirm step is not shown again.
        startUI.transform.Find("askbg").gameObject.SetActive(true);
        startUI.transform.Find("reAskbg").gameObject.SetActive(false);
    }
    public void showDataMgr()
    {
        startUI.SetActive(false);
        dataMgrUI.SetActive(true);


        dataMgrUI.transform.Find("btnbg").gameObject.SetActive(true);
        dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(false);
    }

    public void clickBtn(int btnType)
    {
        //"同意或取消","再次确认", "我是成人去填写内容", "游戏结束", "清除所有游戏数据", "执行收集");
        if (btnType == 0)
        {

            close();
            thisAtion();
        }

        else if (btnType == 1)
        {
            startUI.transform.Find("askbg").gameObject.SetActive(false);
            startUI.transform.Find("reAskbg").gameObject.SetActive(true);

        }
        else if (btnType == 8)
        {
            // Code 8 swaps the visibility of the two text blocks, so one press shows msg2 in place
            // of msg1 and the next switches back.
            bool has = startUI.transform.Find("askbg").Find("msg1").gameObject.activeSelf;
            startUI.transform.Find("askbg").Find("msg1").gameObject.SetActive(!has);
            startUI.transform.Find("askbg").Find("msg2").gameObject.SetActive(has);
        }
        else if (btnType == 2)
        {
            close();
            thisAtion();
        }
        else if (btnType == 3)
        {
            Application.Quit();
        }
        else if (btnType == 4)
        {
            // Code 4 clears every PlayerPrefs entry before quitting.
            PlayerPrefs.DeleteAll();
            Application.Quit();
        }
        else if (btnType == 5)
        {
            dataMgrUI.transform.Find("btnbg").gameObject.SetActive(false);
            dataMgrUI.transform.Find("collectMsg").gameObject.SetActive(true);
        }
        else if (btnType == 6)
        {
            //退出
            Application.Quit();
        }
        else if (btnType == 7 || btnType == 9)
        {
            //继续游戏
            close();
        }

    }

    void close()
    {
        gameObject.SetActive(false);
    }

}
