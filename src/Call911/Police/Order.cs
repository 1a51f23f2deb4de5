/*
 * Base order for a PoliceBase assignee: its target place is Vector3.zero, and execute and cancel
 * do nothing unless overridden.
 */
using UnityEngine;

namespace Call911.Police {
    public class Order {
        protected PoliceBase  assignedTo;
        
        public Order(PoliceBase assignee) {
            this.assignedTo = assignee;
        }

        public virtual Vector3 getTargetPlace() {
            return Vector3.zero;
        }
        
        public virtual void execute() {}
        public virtual void cancel() {}
    }
}
