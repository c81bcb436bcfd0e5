/*
 * Wires the settings panel's four buttons: privacy, language, the store rating page and close. The
 * language and close buttons destroy the panel, while the privacy button leaves it open.
 */
using UnityEngine;
using CommonWorkFlow;
using UnityEngine.UI;

public class SetUI : BaseUI
{

    void Start()
    {
        var secretBtn = transform.Find("secretBtn").GetComponent<Button>();
        secretBtn.onClick.AddListener(() =>
        {
            GameUIMgr.getInst().openSecret(false);
        });
        var languageBtn = transform.Find("languageBtn").GetComponent<Button>();
        languageBtn.onClick.AddListener(() =>
        {

            // The language screen opens first, and then this panel destroys itself.
            GameUIMgr.getInst().openLanguageUI(false);
            Destroy(gameObject);

        });

        var dianzhan = transform.Find("dianzhanBtn").GetComponent<Button>();
        dianzhan.onClick.AddListener(() =>
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");

        });
        var closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(() =>
        {
            Destroy(gameObject);

        });
    }
}
