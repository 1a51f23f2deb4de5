namespace Call911.Managers
{
    using System.Collections;
    using Call911.General;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The loading screen, with a message and, when asked, one of the game's tips.
    /// </summary>
    public class TipManager : Singleton<TipManager>
    {
        public GameObject loader;
        public Text loaderText;
        public Text tipText;
        public int tipsCount = 5;

        public void displayLoaderWithTip(string text, bool withTip, bool show)
        {
            loaderText.text = text;
            tipText.text = withTip ? LEManager.Get("tip." + Random.Range(1, tipsCount + 1)) : string.Empty;
            loader.SetActive(show);
        }

        /// <summary>
        /// Shows the loader for a frame, then opens the Game scene for the chosen city.
        /// </summary>
        public IEnumerator levelLoadCoroutine()
        {
            displayLoaderWithTip(LEManager.Get("popup.loader.loading"), true, true);
            yield return null;
            Application.LoadLevel("Game");
        }
    }
}
