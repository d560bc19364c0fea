// Stand-in for the SmartLocalization library (namespace SmartLocalization): reads key=value strings files shipped under Data/Localization.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        LanguageManager() { ChangeLanguage("en"); }

        /// <summary>
        /// Strings come from a text file beside the program, where SmartLocalization loads its
        /// language files from the project's resources.
        /// </summary>
        static string FileOf(string culture) => Path.Combine(AppContext.BaseDirectory, "Data", "Localization", culture + ".txt");

        public bool IsCultureSupported(string culture) =>
            !string.IsNullOrEmpty(culture) && culture.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && File.Exists(FileOf(culture));

        public void ChangeLanguage(string culture)
        {
            if (!IsCultureSupported(culture)) { Engine.Print("Localization: no strings for " + culture); return; }
            texts.Clear();
            foreach (var line in File.ReadAllLines(FileOf(culture)))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1);
            }
            Engine.Print("Localization: language " + culture + " (" + texts.Count + " strings)");
        }

        public string GetTextValue(string key) => key != null && texts.TryGetValue(key, out var v) ? v : null;
    }
}
