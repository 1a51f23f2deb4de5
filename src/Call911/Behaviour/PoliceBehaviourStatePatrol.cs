/*
 * Idle patrol state: when activated it switches the siren off and waits a random 2 to 5 seconds.
 * Then, while duty mode is on and the squad's first vehicle type patrols, it keeps sending the
 * unit to random points near its base. The GoToPlace callback zeroes the timer so the next behave
 * call picks a new point, and otherwise a 30 second timeout forces one.
 */
using System;
using UnityEngine;
using Call911.Managers;
using Call911.Police;
using Call911.Report;

namespace Call911.Behaviour {
    public class PoliceBehaviourStatePatrol : PoliceBehaviourState {
        private Vector3 patrolTarget;
        private Vector3 basePoint=Vector3.zero;
        
        public PoliceBehaviourStatePatrol(PoliceBehaviourComponent ctrl) : base(ctrl) {
        }

        public override void setActive() {
            base.setActive();
            timeToThink = UnityEngine.Random.Range(2.0f, 5.0f);
            // The base position is cached here, and behave reloads it whenever it is still
            // Vector3.zero.
            this.basePoint =this.controller.policeBase.transform.position;
            
            controller.GetComponent<Police.PoliceVisual>().setSyreneNone();
        }

        public override void behave() {
            if (!GameManager.instance.dutyMode) { return; }
            if (this.controller.policeBase.squad.vehicles[0].ofType.patrols) {
                if (this.basePoint == Vector3.zero) {
                    this.basePoint = this.controller.policeBase.transform.position;
                }

                timeToThink -= GameManager.instance.getGameTimeDelta();
                if (timeToThink <= 0.0f) {
                    this.nextPatrolPoint();
                }
            }
        }

        /// <summary>
        /// Each offset is drawn from -10 to 10, so a base at (100, 50, 0) yields x in 90..110 and y
        /// in 40..60, with z unchanged.
        /// </summary>
        private void nextPatrolPoint() {
            this.timeToThink = 30.0f;
            this.patrolTarget = this.basePoint;
            this.patrolTarget.x += UnityEngine.Random.Range(-10f,10f);
            this.patrolTarget.y+=UnityEngine.Random.Range(-10f,10f);
            this.controller.GoToPlace(this.patrolTarget, false, nextPatrolPointNow);
        }

        private void nextPatrolPointNow() {
            this.timeToThink = 0.0f;
        }
        
        public override string getName() {
            return "PATROL";
        }

        public override void allUnitsCalledTo(ReportBase report) {
            this.controller.GoToReport(report);
        }

        public override void collidesWith(Collider other) {
            isInSearchCollider(other, true);
        }

        public override bool ReactToVision(ReportBase rb) {
            // Only squads whose first vehicle type is "police" answer a sighting with a radio call
            // and a trip to the report.
            if (base.ReactToVision(rb) && (controller.policeBase.squad.vehicles[0].ofType.type=="police")) {
                this.controller.policeBase.tellOnRadio("patrolonway", 3, false, string.Empty, false);
                this.goToReport(rb);
                return true;
            }
            return false;
        }
    }
}
