namespace Call911.Managers
{
    using Call911.General;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// The modal pop-up: a message with OK, or with OK and Cancel for a question. Each answer
    /// closes the pop-up before running its callback, so a callback may open the next pop-up.
    /// </summary>
    public class PopUpManager : Singleton<PopUpManager>
    {
        public GameObject popUp;
        public GameObject alertPanel;
        public Text message;
        public Button okButton;
        public Button cancelButton;

        /// <summary>
        /// Set by Market while its sale question is open.
        /// </summary>
        public bool showSaleWindow;

        public void displayPopUp(string text)
        {
            displayPopUp(text, null);
        }

        public void displayPopUp(string text, UnityAction onOk)
        {
            show(text, onOk, null, false);
        }

        /// <summary>
        /// A question: Cancel is shown even without a callback for it.
        /// </summary>
        public void displayPopUp(string text, UnityAction onOk, UnityAction onCancel)
        {
            show(text, onOk, onCancel, true);
        }

        /// <summary>
        /// A message without a question (the reinforcement prompt, whose caller sets up Cancel).
        /// </summary>
        public void showMessage(string text, bool withOk)
        {
            show(text, null, null, false);
            okButton.gameObject.SetActive(withOk);
        }

        public void hidePopUp()
        {
            popUp.SetActive(false);
            showSaleWindow = false;
        }

        /// <summary>
        /// The localized text of key with {1} and {2} filled in.
        /// </summary>
        public string replaceValues(string key, string value1, string value2)
        {
            return LEManager.Get(key).Replace("{1}", value1).Replace("{2}", value2);
        }

        private void show(string text, UnityAction onOk, UnityAction onCancel, bool question)
        {
            message.text = text;
            okButton.gameObject.SetActive(true);
            okButton.onClick.RemoveAllListeners();
            okButton.onClick.AddListener(() => answer(onOk));
            cancelButton.gameObject.SetActive(question);
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => answer(onCancel));
            popUp.SetActive(true);
        }

        private void answer(UnityAction action)
        {
            hidePopUp();
            if (action != null)
                action();
        }
    }
}
