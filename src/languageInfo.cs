/*
 * Serializable pairing of a UI Text with a language ID.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class languageInfo
{
    public Text text;
    public int languageID;
}
