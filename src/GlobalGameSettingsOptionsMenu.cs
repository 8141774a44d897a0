/*
 * Builds one toggle per option listed in MenuParameters by cloning a template object under the
 * template's own parent. Each toggle's state is kept in PlayerPrefs, where the presence of the
 * option's key means on, whatever value is stored.
 */
using System.Collections.Generic;
using UnityEngine;
using TELVOVIO.Engine;

public class GlobalGameSettingsOptionsMenu : BaseMonoBehaviour
{
    public GameObject prefabOption;
    public GameObject displayBoosterHelpOptionGameObject;
    
    private void Start()
    {
        MenuParameters param = MenuParameters.Get();
        if( param == null )
        {
            return;
        }
        

        if (param.options != null)
        {
            displayBoosterHelpOptionGameObject.SetActive(param.displayBoosterHelpOption);

            foreach (MenuParameters.Option option in param.options)
            {
                GameObject go = GameObject.Instantiate(prefabOption) as GameObject;

                NGUITools.AddChildNoPrefab(prefabOption.transform.parent.gameObject, go);
                go.SetActive(true);

                // The localization component is removed so the label keeps the title set on the
                // next line rather than the template's key.
                GameObject.Destroy(go.transform.Find("Label").GetComponent<UILocalize>());
                go.transform.Find("Label").GetComponent<UILabel>().text = LocalizationManager.Get(option.title);

                UIToggle toggle = go.GetComponent<UIToggle>();
                toggle.value = PlayerPrefs.HasKey(option.key);
                // Replaces the handlers cloned from the template. They are installed after the
                // initial value is set, so that setting does not call OnToggleOption.
                toggle.onChange = new List<EventDelegate>() { new EventDelegate(() => { OnToggleOption(toggle, option.key); } ) };
            }
        }
    }

    private void OnToggleOption(UIToggle pToggle, string key)
    {
        if (pToggle.value)
        {
            // Any stored value counts as on, matching the HasKey check in Start.
            PlayerPrefs.SetString(key, "1");
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
        }

        PlayerPrefs.Save();
    }
}
