/*
 * On Start, sets the attached UI Text to the translation of key.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : MonoBehaviour {
    public string key = " ";
    void Start()
    {
        this.GetComponent<Text>().text = I18NManager.Instance.GetValue(key);
    }
}
