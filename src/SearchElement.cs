/*
 * Scene element for searching a hidden report. Members reduce work by their efficiency times the
 * game time delta, and the element is resolved once work reaches zero. Its end actions run the
 * base actions and then reveal the searched report: unhide it, activate its Tag, show and follow
 * it, refresh its type icon and add it to the reports tab. EventScene reads work to extend
 * reaction time and looks the element up under SEARCH.
 */
using Call911.Managers;
using Call911.Report;
using Call911.General;
using Call911.GameLogic;


public class SearchElement : EventElement
{
    //Variables
    public float work;
    public ReportBase searchedReport;

    //Constructors
    public SearchElement() { }

    public SearchElement(float work, ReportBase reportToSearch, EventScene scene)
    {
        this.work = work;
        this.searchedReport = reportToSearch;
        actionOnEnd = "reveal";
		this.scene=scene;
		iconName="Icons/OnSitePictures/OnSitePic_Searching";
        typeName = LocalizationEditor.LEManager.Get("ee.search");
    }

    //Methods
    public override bool isResolved()
    {
        if (work <= 0)
            return true;
        else
            return false;
    }

    public override string getCode()
    {
        return "SEARCH";
    }

    public override bool resolve(MemberBehavior member)
    {

        // During these two tutorial phases, searching makes no progress.
        if(TutorialManager.instance.state==TutorialManager.TUTORIAL_PHASE.START_SEARCH
           || TutorialManager.instance.state==TutorialManager.TUTORIAL_PHASE.SEND_UNIT_TO_MARKER)
            return false;
		
        this.work -= member.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();
        // timeToResolve is kept equal to the remaining work.
        timeToResolve = work;
        if (work <= 0)
        {
            return true;
        }
        else
            return false;
    }

    public override void executeActionsOnEnd()
    {
        base.executeActionsOnEnd();

        Reveal();
    }

    void Reveal()
    {
        this.searchedReport.hided = false;
        // The searched report must have a child named Tag, or this lookup throws.
        this.searchedReport.transform.Find("Tag").gameObject.SetActive(true);
        searchedReport.showAndFollow();
        searchedReport.reportInstance.ofType.iconSprite = searchedReport.reportInstance.getIcon();
		
		ReportsTab.instance.tabController.addPanels("ReportPanel",searchedReport);
      
    }
}
