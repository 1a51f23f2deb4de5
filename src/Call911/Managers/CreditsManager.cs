namespace Call911.Managers
{
    using System.Collections;
    using Call911.General;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The chapter title card: shown before a career chapter is played again, and when a single
    /// city reaches its next chapter.
    /// </summary>
    public class CreditsManager : Singleton<CreditsManager>
    {
        public GameObject chapterPanel;
        public Text chapterText;
        public float showTime = 3f;

        /// <summary>
        /// Shows the chapter's title for a while; with loadLevel the city then opens again.
        /// </summary>
        public void LoadChapterAnimation(int chapter, bool loadLevel)
        {
            StartCoroutine(chapterAnimation(chapter, loadLevel));
        }

        private IEnumerator chapterAnimation(int chapter, bool loadLevel)
        {
            chapterText.text = LEManager.Get("career.chapter").Replace("{1}", chapter.ToString());
            chapterPanel.SetActive(true);
            yield return new WaitForSeconds(showTime);
            chapterPanel.SetActive(false);
            if (loadLevel)
                yield return StartCoroutine(TipManager.instance.levelLoadCoroutine());
        }
    }
}
