/*
 * Shows a countdown tile for a timed event buff. init picks an icon by event type, sets the bar to
 * the share of time left, and starts a coroutine. Each second the coroutine takes one second off
 * info.times, redraws the mm:ss label and the bar, and asks the event UI to remove the tile once
 * time reaches zero. updateUI re-reads the total; for a VIP buff it fills the bar, shows "VIP x2"
 * and stops the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour
{
	string timeStr = string.Empty;
	Text timeTxt;
	Image bar;
	Image icon;
	/// <summary>
	/// Denominator for the bar fill, copied from info in init and again in updateUI.
	/// </summary>
	int totalTime;
	[HideInInspector] public EventBuffInfo info;

	int minutes;
	int seconds;


	void Awake()
	{
		timeTxt = transform.Find("timeTxt").GetComponent<Text>();
		timeTxt.text = "00:00";
		bar = transform.Find("bar").GetComponent<Image>();
		icon = transform.Find("timeIcon").GetComponent<Image>();
	}

	public void init(EventBuffInfo info)
	{
		this.info = info;
		totalTime = info.totalTime;
		string path = "emoji";
		switch (info.type)
		{
			case gameEventType.mysteriousGift :
				path = "bouns_03";
				break;
			case gameEventType.productivityAccelerate:
				path = "bouns_02";
				break;
			case gameEventType.virusAccelerate:
				path = "bouns_01";
				break;
			case gameEventType.ads:
				path = "pic00";
				break;
			default:
				break;
		}
		loadIcon(path);
		// Multiplying by 1f forces float division: 30 seconds left of 120 gives a fill of 0.25.
		bar.fillAmount = info.times * 1f / totalTime;
		updateTime();
		StartCoroutine(downTime());
	}

	public void updateUI()
	{
		totalTime = info.totalTime;
		if (info.isVip)
		{
			bar.fillAmount = 1;
			timeTxt.text = "VIP x2";
			StopAllCoroutines();
		}
	}

	IEnumerator downTime()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);
			// Remaining seconds are kept on info itself, not in a local counter.
			info.times--;
			updateTime();
			bar.fillAmount = info.times * 1f / totalTime;
			if (info.times <= 0)
			{
				removeEvent();
			}
		}
	}

	void updateTime()
	{
		// 125 seconds reads "02:05".
		minutes = info.times / 60;
		seconds = info.times % 60;
		// Minutes and seconds below 10 each get a leading zero, and minutes are not capped, so
		// 3725 seconds reads "62:05".
		if (minutes < 10 && seconds < 10)
		{
			timeTxt.text = "0" + minutes + ":0" + seconds;
		}
		else if (minutes < 10)
		{
			timeTxt.text = "0" + minutes + ":" + seconds;
		}
		else if (seconds < 10)
		{
			timeTxt.text = "" + minutes + ":0" + seconds;
		}
		else
		{
			timeTxt.text = "" + minutes + ":" + seconds;
		}
	}

	void removeEvent()
	{
		GameUIMgr.getInst().eventUI.removeBuffItem(this);
	}

	void loadIcon(string path)
	{
		// Loads from the Resources "Icon" folder; the as cast gives a null sprite if the asset is
		// missing.
		icon.sprite = Resources.Load("Icon/" + path, typeof(Sprite)) as Sprite;
	}
}
