/*
 * Order holding a fixed world position given at construction and returning it as its target place;
 * execute does nothing.
 */
using UnityEngine;
using Call911.Behaviour;

namespace Call911.Police {
    public class OrderGoToPlace : Order {
        Vector3 target;
        
        public OrderGoToPlace(Vector3 target,PoliceBase assignee):base(assignee) {
            this.target = target;
        }

        public override Vector3 getTargetPlace() {
            return this.target;
        }

        public override void execute() {
        }
    }
}
