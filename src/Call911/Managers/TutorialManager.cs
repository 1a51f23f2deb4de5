namespace Call911.Managers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.Police;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The tutorials: the first duty's (hints, then the first call answered step by step) and the
    /// search tutorial of a later duty. A running tutorial is in a phase that waits for one
    /// player action (notifyAction) and holds the game back meanwhile. With no tutorial running
    /// (state OFF) every action goes through.
    /// </summary>
    public class TutorialManager : Singleton<TutorialManager>
    {
        public enum TUTORIALACTION { DEPLOYMENT, STARTDUTY, NEWREPORT, SEND_UNIT_TO_SEARCH, NOTFOUND, FOUND, IGNORE, ENDDUTY, FIRSTOPTION, CONVERSATIONEND, NEWREPORTCLICK, CALLFAILED, SEND, SELECT, SELECT_UNIT_TO_SEARCH, REPORTRESOLVED, CONVRESOLVED, UNITARRIVE, SEND_UNIT_TO_MARKER }

        public enum TUTORIAL_PHASE { SEND_UNIT_TO_SEARCH, NOTFOUND, START_SEARCH, SEND_UNIT_TO_MARKER, OFF, STAY, CLEAR, CALL, CONVERSATION }

        public Text hint;
        public float stayTime = 3f;

        public TUTORIAL_PHASE state = TUTORIAL_PHASE.OFF;
        public bool tutorialBegan;
        public bool searchTutorialEnabled;
        public PoliceBase unitToSearch;

        /// <summary>
        /// The action each waiting phase needs, and the phase it leads to (STAY moves on by
        /// itself after stayTime).
        /// </summary>
        private static readonly Dictionary<TUTORIAL_PHASE, (TUTORIALACTION action, TUTORIAL_PHASE next)> steps = new Dictionary<TUTORIAL_PHASE, (TUTORIALACTION, TUTORIAL_PHASE)>
        {
            { TUTORIAL_PHASE.CALL, (TUTORIALACTION.FIRSTOPTION, TUTORIAL_PHASE.CONVERSATION) },
            { TUTORIAL_PHASE.CONVERSATION, (TUTORIALACTION.CONVERSATIONEND, TUTORIAL_PHASE.OFF) },
            { TUTORIAL_PHASE.START_SEARCH, (TUTORIALACTION.NEWREPORTCLICK, TUTORIAL_PHASE.SEND_UNIT_TO_MARKER) },
            { TUTORIAL_PHASE.SEND_UNIT_TO_MARKER, (TUTORIALACTION.SEND_UNIT_TO_MARKER, TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH) },
            { TUTORIAL_PHASE.SEND_UNIT_TO_SEARCH, (TUTORIALACTION.SEND_UNIT_TO_SEARCH, TUTORIAL_PHASE.STAY) },
            { TUTORIAL_PHASE.CLEAR, (TUTORIALACTION.NOTFOUND, TUTORIAL_PHASE.NOTFOUND) },
            { TUTORIAL_PHASE.NOTFOUND, (TUTORIALACTION.FOUND, TUTORIAL_PHASE.OFF) },
        };

        void Start()
        {
            if (!tutorialBegan && !searchTutorialEnabled)
                gameObject.SetActive(false);
        }

        /// <summary>
        /// A tutorial ends with its object (turned off at the end of a duty).
        /// </summary>
        void OnDisable()
        {
            state = TUTORIAL_PHASE.OFF;
            searchTutorialEnabled = false;
        }

        /// <summary>
        /// The first duty's tutorial: hints on the management screen and the deployment, then the
        /// first call.
        /// </summary>
        public void startTutorial()
        {
            tutorialBegan = true;
            gameObject.SetActive(true);
            showHint("tutorial.START");
        }

        /// <summary>
        /// The search tutorial comes once, in the second duty of a free game (search calls and
        /// reports are held back until it is done).
        /// </summary>
        public bool canStartSearchTutorial()
        {
            return !Preferences.searchTutorialCompleted && !tutorialBegan && state == TUTORIAL_PHASE.OFF
                && !LevelData.isCareer && GameManager.instance.levelData.globalStatistics.dutiesDone == 1;
        }

        /// <summary>
        /// Places a search report whose area stays visible, and waits for the player to open it.
        /// Without the search add-on (no search report type) the search call rings instead.
        /// </summary>
        public void startSearchTutorial()
        {
            searchTutorialEnabled = true;
            gameObject.SetActive(true);
            setState(TUTORIAL_PHASE.START_SEARCH);
            ReportType search = GameManager.instance.reportGenerator.reportTypes.Values.FirstOrDefault(x => x.type == "search");
            if (search != null)
                GameManager.instance.addReportByID(search.id);
            else
                GameManager.instance.startCall("gensearch");
        }

        public bool canStartDeployment()
        {
            return state == TUTORIAL_PHASE.OFF;
        }

        public bool canStartDuty()
        {
            return state == TUTORIAL_PHASE.OFF;
        }

        /// <summary>
        /// While a phase waits for the player, no new calls or reports come and the duty doesn't
        /// end. In the CALL phase the awaited call itself may come.
        /// </summary>
        public bool isRolling()
        {
            return state != TUTORIAL_PHASE.OFF && state != TUTORIAL_PHASE.CALL;
        }

        /// <summary>
        /// No sector may be searched before the search tutorial gets there.
        /// </summary>
        public bool blockSearch()
        {
            return state == TUTORIAL_PHASE.START_SEARCH || state == TUTORIAL_PHASE.SEND_UNIT_TO_MARKER || state == TUTORIAL_PHASE.CALL || state == TUTORIAL_PHASE.CONVERSATION;
        }

        public void notifyAction(TUTORIALACTION action)
        {
            if (state == TUTORIAL_PHASE.OFF)
            {
                if (tutorialBegan && action == TUTORIALACTION.STARTDUTY)
                    setState(TUTORIAL_PHASE.CALL);
                else if (tutorialBegan && action == TUTORIALACTION.ENDDUTY)
                    stopShowingTutorial();
                else if (tutorialBegan && (action == TUTORIALACTION.DEPLOYMENT || action == TUTORIALACTION.SEND || action == TUTORIALACTION.UNITARRIVE || action == TUTORIALACTION.REPORTRESOLVED))
                    showHint("tutorial." + action);
                return;
            }
            (TUTORIALACTION action, TUTORIAL_PHASE next) step;
            if (steps.TryGetValue(state, out step) && step.action == action)
                setState(step.next);
        }

        /// <summary>
        /// Skipping: the running tutorial won't come again.
        /// </summary>
        public void turnOffTutorial()
        {
            if (searchTutorialEnabled)
                completeSearchTutorial();
            else
                stopShowingTutorial();
            tutorialBegan = false;
            gameObject.SetActive(false);
        }

        private void setState(TUTORIAL_PHASE phase)
        {
            state = phase;
            if (phase == TUTORIAL_PHASE.STAY)
                StartCoroutine(stay());
            if (phase == TUTORIAL_PHASE.OFF && searchTutorialEnabled)
            {
                completeSearchTutorial();
                gameObject.SetActive(false);
            }
            else
                showHint("tutorial." + (phase == TUTORIAL_PHASE.OFF ? "DISPATCH" : phase.ToString()));
        }

        private IEnumerator stay()
        {
            yield return new WaitForSeconds(stayTime);
            setState(TUTORIAL_PHASE.CLEAR);
        }

        /// <summary>
        /// The first duty's tutorial is done (or skipped): it won't start again.
        /// </summary>
        private void stopShowingTutorial()
        {
            Preferences.showTutorial = false;
            PlayerPrefs.SetInt("showTutorial", 0);
        }

        private void completeSearchTutorial()
        {
            Preferences.searchTutorialCompleted = true;
            PlayerPrefs.SetInt("searchTutorialCompleted", 1);
            searchTutorialEnabled = false;
        }

        private void showHint(string key)
        {
            hint.text = LEManager.Get(key);
        }
    }
}
