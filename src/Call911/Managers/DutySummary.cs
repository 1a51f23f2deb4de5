namespace Call911.Managers
{
    using Call911.GameLogic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The window after a duty: reputation, reports, the duty's pay and the cash, and what
    /// happened to the crew. Closing it checks, in a career, whether the city is failed or done.
    /// </summary>
    public class DutySummary : MonoBehaviour
    {
        public Transform teamMembersParent;
        public Text reputationText;
        public Text reportsText;
        public Text payText;
        public Text cashText;
        public Button closeButton;

        /// <summary>
        /// Set when a duty's summary opens; the end conditions are checked once, on closing it.
        /// </summary>
        public bool canCheckConditions;

        void Awake()
        {
            closeButton.onClick.AddListener(hideSummary);
        }

        public void showSummary()
        {
            GameManager game = GameManager.instance;
            Statistics statistics = game.levelData.statistics;
            reputationText.text = ((int)statistics.reputation).ToString();
            reportsText.text = statistics.reportsDoneTotal + " / " + (statistics.reportsDoneTotal + statistics.unresolvedReports);
            payText.text = (game.getBaseIncome() + (statistics.overtime ? game.getOvertimePay() : 0)) + " $";
            cashText.text = game.levelData.cash + " $";
            foreach (TeamMemberEvent memberEvent in statistics.teamMemberEvents)
                game.fillMemberEvents(memberEvent.member, "summary.member." + memberEvent.type);
            gameObject.SetActive(true);
        }

        public void hideSummary()
        {
            gameObject.SetActive(false);
            foreach (Transform row in teamMembersParent)
                Destroy(row.gameObject);
            if (!canCheckConditions)
                return;
            canCheckConditions = false;
            if (LevelData.isCareer && !GameManager.instance.checkIfFailure())
                GameManager.instance.checkIfSuccess(LevelData.careerMode == CareerModes.SINGLECITY ? chapterDone : cityDone);
        }

        /// <summary>
        /// A single city goes on: the chapter it is now in shows its title over the management
        /// screen.
        /// </summary>
        private void chapterDone()
        {
            CreditsManager.instance.LoadChapterAnimation(GameManager.instance.levelData.globalStatistics.chapter, false);
        }

        /// <summary>
        /// A finished city opens the next one of the campaign, which the menu then shows.
        /// </summary>
        private void cityDone()
        {
            var cities = PlayerProfileManager.profileInstance.campaign.levelList;
            int next = cities.FindIndex(x => x.cityId == GameManager.instance.levelData.cityId) + 1;
            if (next > 0 && next < cities.Count && cities[next].locked)
            {
                cities[next].unlock();
                PlayerProfileManager.profileInstance.Save();
            }
            GameManager.instance.showUnlockedCity();
        }
    }
}
