/*
 * Shows a floating "+$" price label that pops in scale and rises 70 units over delayTime seconds,
 * then calls the callback 0.4 s later. Each call resets position, colour and scale, so one label
 * can fly repeatedly.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyGold : MonoBehaviour {

	private float curY;
	private float topY = 100;
	private float distance =70;
    public float delayTime =0.6f;
	private Text txt;
	private RectTransform rectTransform;
	private Vector2 oriPos;
	void Awake(){
		rectTransform =this.GetComponent<RectTransform> ();
        txt = this.transform.GetComponent<Text>();
		 oriPos = rectTransform.anchoredPosition;
	}

	public void fly(string priceStr,System.Action ation, int num,int colorType=0){
		// The x offset grows with text length: a 3-character price starts at -230 + 60 = -170. y
		// returns to the value read in Awake.
		rectTransform.anchoredPosition = new Vector2 ((-230+(priceStr.Length * 20)),oriPos.y);
		txt.text = "+$" + priceStr;
		if (colorType == 0)
		{
			txt.color = new Color(1, 1, 1);
		}
		else
		{
			txt.color = new Color(1, 0.28f, 0.28f);
		}
		curY = rectTransform.anchoredPosition.y;
		topY = curY + distance;
		transform.localScale = Vector2.one * 1.65f;
		transform.DOScale(2.5f, 0.28f).SetEase(Ease.OutBack);
		DOTween.To(() => curY, x => curY = x,topY, delayTime).OnUpdate(delegate () {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, curY);
        }).SetEase(Ease.OutCubic).SetUpdate(true).OnComplete(delegate ()
        {
            DOTween.Sequence().AppendInterval(0.4f).AppendCallback(delegate
            {
                ation();
            }).SetUpdate(true);

        });

    }
}
