using System.Collections.Generic;
using System.IO;

/// <summary>
/// Texts by key, from the language file Localization/en.txt (one KEY=Text a line).
/// </summary>
public class LanguageManager
{
    private static LanguageManager instance;

    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    private LanguageManager()
    {
        using (StreamReader reader = new StreamReader(typeof(LanguageManager).Assembly.GetManifestResourceStream("en.txt")))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                {
                    texts[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
        }
    }

    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LanguageManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// The key itself when the file has no text for it.
    /// </summary>
    public string GetValue(string key)
    {
        string value;
        return texts.TryGetValue(key, out value) ? value : key;
    }
}
