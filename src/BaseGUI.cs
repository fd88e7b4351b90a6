/*
 * On Awake, replaces each listed Text whose content is "[ID]" followed by an integer with the
 * localized string for that eLocStrings value; for example, "[ID]12" becomes the text for value
 * 12. If Localization is not yet initialized, every label keeps its raw content. Labels without
 * the prefix, with a non-numeric suffix, or whose lookup returns null are left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BaseGUI : MonoBehaviour
{
    public List<Text> texts = new List<Text>();

    private void Awake()
    {
        updateTextByIDs();
    }

    protected virtual void Awaken()
    {

    }

    private void updateTextByIDs()
    {
        if (!Localization.Instance.isInited())
            return;
        for (int i = 0; i < texts.Count; i++)
        {
            int id;
            if (texts[i].text.StartsWith("[ID]"))
            {
                string idString = texts[i].text.Substring(4);
                if (int.TryParse(idString, out id))
                {
                    string localized = Localization.Instance.getText((Constants.eLocStrings)id);
                    if (localized != null)
                        texts[i].text = localized;
                }
            }
        }
    }
}
