/*
 * Shows the level's cash, reputation and total reports done, read from
 * GameManager.instance.levelData on each UpdateInfoPanel call.
 */
namespace Call911.Managers
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The duty's running figures: cash, reputation and reports done.
    /// </summary>
    public class InfoPanel : MonoBehaviour
    {
        public Text cashText;
        public Text reputationText;
        public Text reportsText;

        public void UpdateInfoPanel()
        {
            var levelData = GameManager.instance.levelData;
            cashText.text = levelData.cash + " $";
            // The cast to int drops any fraction, so a reputation of 12.7 shows as 12.
            reputationText.text = ((int)levelData.statistics.reputation).ToString();
            reportsText.text = levelData.statistics.reportsDoneTotal.ToString();
        }
    }
}
