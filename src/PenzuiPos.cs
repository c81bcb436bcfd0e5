/*
 * Switches a pair of nozzle transforms between one centred nozzle and two at their scene
 * positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class PenzuiPos : MonoBehaviour {

    public Transform[] penzui;
    private List<Vector3> oriPosLst = new List<Vector3>();

	

    private void Awake()
    {
        // Saves the first two scene positions, so penzui needs at least two entries.
        for (int i = 0; i < 2; i++)
        {
            oriPosLst.Add(penzui[i].localPosition);
        }
    }

    /// <summary>
    /// Any num other than 1 or 2 changes nothing.
    /// </summary>
    public void updatePos (int num) {
        if (num == 1)
        {
            penzui[0].gameObject.SetActive(true);
            penzui[1].gameObject.SetActive(false);
            // Saved x of 0 and 1 put the lone nozzle at 0.5, keeping the first one's y and z.
            penzui[0].transform.localPosition = oriPosLst[0] + new Vector3((oriPosLst[1].x - oriPosLst[0].x) * 0.5f, 0, 0);
           
        }
        else if (num == 2)
        {
            penzui[0].gameObject.SetActive(true);
            penzui[1].gameObject.SetActive(true);
            penzui[0].transform.localPosition = oriPosLst[0];
            penzui[1].transform.localPosition = oriPosLst[1];

        }
	}
}
