namespace Call911.Managers
{
    using Call911.GameLogic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// What the report is: its name and description, the time left to react, the services its
    /// scene still needs (police, fire, medical) and the after-action report so far.
    /// </summary>
    public class ReportDetailsPanel : DetailsPanel
    {
        public Text title;
        public Text description;
        public Text timeLeft;
        public Text aar;
        public GameObject polField;
        public GameObject fireField;
        public GameObject medField;

        private void Update()
        {
            ReportInstance report = mainFrame.report;
            EventScene scene = report.eventScene;
            title.text = report.ofType.name;
            description.text = report.ofType.description;
            timeLeft.text = ((int)report.timeLeftToReact).ToString();
            aar.text = string.Join("\n", report.reportEntries);
            polField.SetActive(scene.countType<EventCriminal>() > 0);
            fireField.SetActive(scene.countType<FireJob>() > 0);
            medField.SetActive(scene.countType<Injuried>() + scene.countType<EventDead>() > 0);
        }
    }
}
