/*
 * Picks the UI language once, at Start, from the device's system language and applies it through
 * SmartLocalization's LanguageManager.
 */
using SmartLocalization;
using UnityEngine;

public class GlobalizationManager : MonoBehaviour
{
    private void Start()
    {
        this.DetermineLanguage();
    }

    private void DetermineLanguage()
    {
        string cultureName;

        // All three Chinese variants share one culture, Portuguese and Spanish map to regional
        // cultures, and any language not listed falls back to English.
        if (Application.systemLanguage == SystemLanguage.ChineseSimplified ||
            Application.systemLanguage == SystemLanguage.ChineseTraditional ||
            Application.systemLanguage == SystemLanguage.Chinese)
        {
            cultureName = "zh-CHS";
        }
        else if (Application.systemLanguage == SystemLanguage.French)
        {
            cultureName = "fr";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            cultureName = "de";
        }
        else if (Application.systemLanguage == SystemLanguage.Hungarian)
        {
            cultureName = "hu";
        }
        else if (Application.systemLanguage == SystemLanguage.Italian)
        {
            cultureName = "it";
        }
        else if (Application.systemLanguage == SystemLanguage.Portuguese)
        {
            cultureName = "pt-BR";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            cultureName = "ru";
        }
        else if (Application.systemLanguage == SystemLanguage.Spanish)
        {
            cultureName = "es-MX";
        }
        else
        {
            cultureName = "en";
        }

        // A culture that LanguageManager does not support is replaced with English.
        if (LanguageManager.Instance.IsCultureSupported(cultureName))
        {
            LanguageManager.Instance.ChangeLanguage(cultureName);
        }
        else
        {
            LanguageManager.Instance.ChangeLanguage("en");
        }
    }
}
