using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the attached Text with the localized value for key each time the object is enabled.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;
    private Text selfText;

    private void OnEnable()
    {
        StartCoroutine(SetLocalized());
    }

    IEnumerator SetLocalized()
    {
        // While nothing has been parsed, both counts are 0, so this wait passes immediately and
        // the lookup may return missingTextString.
        yield return new WaitUntil(()=>LanaguageManager.Instance.localizedText.Count >= LanaguageManager.Instance._listCount);

        if (!string.IsNullOrEmpty(key))
        {
            selfText = GetComponent<Text>();
            if (selfText!=null)
            {
                selfText.text =LanaguageManager.Instance.GetLocalizedValue(key);
            }            
        }
    }

}
