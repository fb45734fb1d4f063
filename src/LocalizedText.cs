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
        // Waits until the language table has been parsed, so the lookup sees every entry.
        yield return new WaitUntil(()=>LanaguageManager.Instance.GetIsReady());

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
