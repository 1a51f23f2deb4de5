/*
 * Order that targets a report's position.
 */
using UnityEngine;
using Call911.Report;
using Call911.Behaviour;

namespace Call911.Police {
    public class OrderGoToReport : Order {
        public ReportBase targetReport;
        
        public OrderGoToReport(ReportBase report, PoliceBase assignee) : base(assignee) {
            this.targetReport = report;
        }

        public override Vector3 getTargetPlace() {
            // With no report set, the target falls back to the assigned base's own position, so a
            // position is still returned.
            if (this.targetReport == null) {
                return assignedTo.transform.position;
            }
            return this.targetReport.transform.position;
        }

        public override void execute() {
        }
    }
}
