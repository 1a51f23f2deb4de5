namespace LocalizationEditor
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Shows the text of its key in the Text beside it, again whenever the key or the language
    /// changes.
    /// </summary>
    public class LELocalize : MonoBehaviour
    {
        public string localized_string_key;

        private string shownKey;
        private string shownSet;

        void Update()
        {
            if (localized_string_key != null && (localized_string_key != shownKey || LEManager.CurrentLocSet != shownSet))
            {
                shownKey = localized_string_key;
                shownSet = LEManager.CurrentLocSet;
                GetComponent<Text>().text = LEManager.Get(localized_string_key);
            }
        }
    }
}
