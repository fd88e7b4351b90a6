/*
 * The game's texts in the chosen language, loaded from Resources/Localization/<Language>.txt:
 * one "KEY=text" line per eLocStrings name ("\n" in a text is a line break).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Localization
{
    private static Localization _instance = null;

    public static Localization Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Localization();
            }
            return _instance;
        }
    }

    private Dictionary<Constants.eLocStrings, string> texts = null;

    public void init(Constants.eSupportedLangs lang)
    {
        texts = new Dictionary<Constants.eLocStrings, string>();

        TextAsset asset = Resources.Load<TextAsset>("Localization/" + lang.ToString());
        if (asset == null)
        {
            return;
        }

        foreach (string line in asset.text.Split('\n'))
        {
            int sep = line.IndexOf('=');
            Constants.eLocStrings id;
            if (sep > 0 && Enum.TryParse(line.Substring(0, sep).Trim(), out id))
            {
                texts[id] = line.Substring(sep + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
    }

    public bool isInited()
    {
        return texts != null;
    }

    // Null when the id has no text.
    public string getText(Constants.eLocStrings id)
    {
        string t;
        return texts != null && texts.TryGetValue(id, out t) ? t : null;
    }
}
