namespace Call911.Managers
{
    using Call911.Assets;
    using Call911.GameLogic;
    using Call911.GUI;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A report's window: the call (TalkDetailsPanel) while it rolls, then the report's details and
    /// address and what is happening on site. Its panels are separate prefabs placed in it.
    /// </summary>
    public class ReportWindow : BaseWindow
    {
        public ReportInstance report;
        public TalkDetailsPanel talkDetailsPanel;
        public ReportDetailsPanel reportDetailsPanel;
        public AddressPanel addressPanel;
        public OnSiteDetailsPanel onSiteDetailsPanel;
        public Button btWait;
        public Button btClose;
        public Button btCallAll;

        /// <summary>
        /// A window for the report in the duty screen, with its details, address and, for a call,
        /// talk panel. A report without a call can be closed at once; with one, the talk panel
        /// shows the close buttons when the call is over.
        /// </summary>
        public static ReportWindow makeMainFrame(ReportInstance report)
        {
            ReportWindow window = PrefabsDatabase.instance.Spawn("ReportWindow").GetComponent<ReportWindow>();
            window.transform.SetParent(GameManager.instance.dutyUI.transform, false);
            window.report = report;
            window.reportDetailsPanel = makePanel<ReportDetailsPanel>("ReportDetailsPanel", window);
            window.addressPanel = makePanel<AddressPanel>("AddressPanel", window);
            if (report.conversation != null)
            {
                window.talkDetailsPanel = makePanel<TalkDetailsPanel>("TalkDetailsPanel", window);
            }
            else
            {
                window.addressPanel.setAddress(report);
                window.btClose.onClick.AddListener(window.hidePanel);
            }
            window.btClose.gameObject.SetActive(report.conversation == null);
            window.btWait.gameObject.SetActive(false);
            window.btCallAll.gameObject.SetActive(false);
            window.btCallAll.onClick.AddListener(window.callAll);
            return window;
        }

        public static void makeOnSiteDetailsPanel(ReportWindow window)
        {
            window.onSiteDetailsPanel = makePanel<OnSiteDetailsPanel>("OnSiteDetailsPanel", window);
            window.onSiteDetailsPanel.fill(window.report.eventScene);
        }

        private static T makePanel<T>(string prefab, ReportWindow window) where T : DetailsPanel
        {
            T panel = PrefabsDatabase.instance.Spawn(prefab).GetComponent<T>();
            panel.configurePanel(window);
            return panel;
        }

        /// <summary>
        /// The tabs follow the call and the report as they change.
        /// </summary>
        private void Update()
        {
            setTabs();
        }

        /// <summary>
        /// While the call rolls only the talk panel shows; after it, the details, and the on-site
        /// panel once the report is on the map.
        /// </summary>
        public void setTabs()
        {
            bool talking = report.isRollingConversation();
            reportDetailsPanel.gameObject.SetActive(!talking);
            onSiteDetailsPanel.gameObject.SetActive(!talking && report.eventScene.reportBase != null);
        }

        public void showReportDetailsPanel()
        {
            reportDetailsPanel.Show();
        }

        public void hidePanel()
        {
            GameManager.instance.hideDisplayed();
        }

        public void blink()
        {
            GetComponent<Animator>().Play("ReportWindowBlink");
        }

        /// <summary>
        /// Calls every available unit to the report.
        /// </summary>
        private void callAll()
        {
            GameManager.instance.gameEvents.RaiseOnNewReport(report.eventScene.reportBase);
        }
    }
}
