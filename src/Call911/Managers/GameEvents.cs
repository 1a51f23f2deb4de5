/*
 * Publishes report and police selection events to subscribers through three delegate-typed events.
 * Each Raise method checks for subscribers before invoking, since raising an event with no
 * handlers would throw. Selecting a police unit also consults the UnitsTab singleton after
 * notifying handlers.
 */
using System;
using UnityEngine;
using Call911.Police;
using Call911.GUI;
using Call911.Report;
using Call911.General;

namespace Call911.Managers{
    public class GameEvents{
	    /**
		*   Delegate Methods
		*/
		public delegate void ReportDelegate(ReportBase report);
		public delegate void PoliceDelegate(PoliceBase police);

		/*
		 * Events Link to the Delegates
		 */
		public event ReportDelegate OnCallAllToReport;
		public event ReportDelegate OnReportSelected;
		public event PoliceDelegate OnPoliceSelect;

	    /**
        * call to call all units
        */
        public void RaiseOnNewReport(ReportBase report){
         if (OnCallAllToReport != null) {
        	OnCallAllToReport (report);
         }
        }


	  /**
	   * call manually to an specific report
	   */
	  public void RaiseOnReportSelected(ReportBase report){
		Debug.Log("Report Selected Event");
		if(OnReportSelected != null){
            OnReportSelected(report);
		}
	  }

      public void RaiseOnPoliceSelect(PoliceBase police){
        Debug.Log("Squad Selected Event");


        if(OnPoliceSelect != null){
          OnPoliceSelect(police);
        }

        // Runs after subscribers are notified, and clears the reinforcement selection only when
        // the handler check passes and no reinforcement is being awaited.
        if(UnitsTab.instance.checkReinforceHandler() && !UnitsTab.instance.waitingForReinforcement){
          UnitsTab.instance.resetSelectedReinforce();
        }


	  }
    }
}
