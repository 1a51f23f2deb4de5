namespace Call911.GameLogic
{
    using System;
    using Call911.Managers;
    using Call911.Report;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A report's entry in the reports tab: number, icon, name and the time left to react. A click
    /// does what a click on the report does.
    /// </summary>
    public class ReportPanel : MonoBehaviour
    {
        public ReportBase related;
        public Text reportNo;
        public Text title;
        public Text time;
        public Image reportIcon;

        public void setForReport(ReportBase report)
        {
            related = report;
            title.text = report.reportInstance.ofType.name;
            GetComponent<Button>().onClick.AddListener(report.select);
        }

        /// <summary>
        /// Follows the report's icon and clock; the entry of a report taken off the map leaves the
        /// tab and the new reports.
        /// </summary>
        private void Update()
        {
            if (related == null)
            {
                related.reportInstance.removeFromQueue();
                ReportsTab.instance.tabController.removeReport(related);
                return;
            }
            reportIcon.sprite = related.GetComponent<ReportVisual>().icon.sprite;
            time.text = TimeSpan.FromSeconds(Math.Max(0, (int)related.reportInstance.timeLeftToReact)).ToString(@"m\:ss");
        }
    }
}
