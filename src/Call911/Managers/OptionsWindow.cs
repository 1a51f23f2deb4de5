namespace Call911.Managers
{
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The options window of the menu: the language in use, and the list to choose another
    /// (its buttons come from GUIMenuManager.GetLanguages).
    /// </summary>
    public class OptionsWindow : MonoBehaviour
    {
        public Text actualLanguage;
        public GameObject languageList;

        void Start()
        {
            init();
        }

        public void init()
        {
            actualLanguage.text = LEManager.returnLangName(LEManager.CurrentLocSet);
        }
    }
}
