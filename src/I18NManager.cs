/*
 * A singleton built on first use picks a language name from the device's system language. It loads
 * the Resources TextAsset of that name and reads its key=value lines into a dictionary. GetValue
 * returns the translation for a key, or the key itself when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

public class I18NManager
{
    private static I18NManager instance;
    private const string chinese = "Chinese";
    private const string english = "English";
    private const string chineseTW = "ChineseZh";
    private const string german = "German";
    private const string spanish = "Spanish";
    private const string french = "French";
    private const string portuguese = "Portuguese";
    private const string russian = "Russian";
    private const string ukrainian = "Ukrainian";
    private const string romanian = "Romanian";
    private const string turkish = "Turkish";
    /// <summary>
    /// Set true only in the Russian and Ukrainian branches of the constructor.
    /// </summary>
    private bool isChinese = false;

    /// <summary>
    /// Also the name of the Resources asset that is loaded. Each constructor branch replaces the
    /// starting value.
    /// </summary>
    private string language = chinese;

    private Dictionary<string, string> dic = new Dictionary<string, string>();
    public I18NManager()
    {
        // Both traditional and plain Chinese map to ChineseZh. Any language not listed falls back
        // to English.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
            this.language = chinese;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.ChineseTraditional
            || Application.systemLanguage == SystemLanguage.Chinese) {
            this.language = chineseTW;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.German) {
            this.language = german;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.Spanish) {
            this.language = spanish;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.French) {
            this.language = french;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.Portuguese) {
            this.language = portuguese;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.Russian) {
            this.language = russian;
            this.isChinese = true;
        } else if (Application.systemLanguage == SystemLanguage.Ukrainian) {
            this.language = ukrainian;
            this.isChinese = true;
        } else if (Application.systemLanguage == SystemLanguage.Romanian) {
            this.language = romanian;
            this.isChinese = false;
        } else if (Application.systemLanguage == SystemLanguage.Turkish) {
            this.language = turkish;
            this.isChinese = false;
        } else {
            this.language = english;
            this.isChinese = false;
        }
        

        // If no TextAsset of that name exists, Resources.Load returns null and reading text
        // throws.
        TextAsset asset = Resources.Load<TextAsset>(this.language);
        string text = asset.text;
        // Splitting on both \r and \n leaves empty entries between CRLF pairs. Those, and any line
        // with no '=' or more than one, fail the two-part check and are skipped.
        string[] lines = text.Split('\r', '\n');
        foreach (string line in lines) {
            if (line == null) continue;
            string[] pair = line.Split('=');
            if (pair.Length != 2) continue;
            // Dictionary.Add throws if a key appears twice in the file.
            dic.Add(pair[0], pair[1]);
        }
    }
    public static I18NManager Instance {
        get {
            if (instance == null) {
                instance = new I18NManager();
            }

            return instance;
        }

        set {
        }
    }

    public string GetValue(string key)
    {
        if (dic.ContainsKey(key)) {
            string value = null;
            dic.TryGetValue(key, out value);
            return value;
        }

        // A missing key comes back unchanged, so untranslated text shows its key.
        return key;
    }

    public bool IsChinese()
    {
        return this.isChinese;
    }

}
