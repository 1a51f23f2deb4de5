/*
 * Base police state. It holds the owning controller and gives default reactions to triggers such
 * as going to a place, a report or a base. Subclasses override what they handle. Most triggers
 * forward to the controller's navigation methods and announce the move over the radio with "go".
 */
using System;
using UnityEngine;
using Call911.Report;
using Call911.General;
using Call911.Managers;
using Call911.Follower;

namespace Call911.Behaviour
{
    [System.Serializable]
    public class PoliceBehaviourState
    {
        public PoliceBehaviourComponent controller;
        public float timeToThink = 1f;

        public PoliceBehaviourState( PoliceBehaviourComponent controller)
        {
            this.controller = controller;
        }

        public virtual string getName()
        {
            return "DEFAULT";
        }

        /// <summary>
        /// Every activation aborts the follower so earlier movement stops. Subclasses that override
        /// without calling base skip that abort.
        /// </summary>
        public virtual void setActive()
        {
            controller.changeStateTo(this);
            controller.policeBase.Follower.Abort();
        }

        public virtual void behave()
        {
        }
        #region actions triggers

        public virtual void allUnitsCalledTo(ReportBase report) 
        {
            Debug.Log("DEFAULT allUnitsCalledTo");
        }

        public virtual void goToPlace(Vector3 place)
        {
            controller.GoToPlace(place);
            controller.policeBase.tellOnRadio("go", 3, true);
        }
        
        public virtual void goToReport(ReportBase report)
        {
            Debug.Log("DEFAULT goToReport");
            controller.GoToReport(report);
            report.GetComponent<ReportVisual>().blinkOnSet();
            controller.policeBase.tellOnRadio("go", 3, true);
        }

        /// <summary>
        /// The tutorial is notified and "go" is radioed even when canBackToBase refuses the move.
        /// </summary>
        public virtual void goToBase(Vector3 position)
        {
            Singleton<TutorialManager>.instance.notifyAction( TutorialManager.TUTORIALACTION.SEND );
            if (canBackToBase())
                controller.GoToPlace(position);
            controller.policeBase.tellOnRadio("go", 3, true);
        }
        public virtual void goToBase()
        {
            Debug.Log("DEFAULT goToBase");

        }

        public virtual void targetReached()
        {
            Debug.Log("DEFAULT targetReached");
        }
        public virtual void targetRunsAway()
        {
            Debug.Log("DEFAULT targetRunsAway");
        }

        public virtual void collidesWith(Collider other)
        { 
            
        }

        /// <summary>
        /// Compares the report type's visibility with Random.value in [0,1]. A visibility of 0.3
        /// succeeds about 30% of the time, and a hidden report never does. A sighting adds 15 to
        /// the report's reaction time.
        /// </summary>
        public virtual bool ReactToVision(ReportBase rb)
        {
            if (rb.reportInstance.ofType.visibility > UnityEngine.Random.value && !rb.hided)
            {
                controller.policeBase.tellOnRadio("isaw", 3, false, rb.reportInstance.ofType.name.ToUpper());
                rb.reportInstance.timeLeftToReact += 15;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Colliders without a SearchCollider are ignored. With one, the area search starts and the
        /// unit is flagged as inside it.
        /// </summary>
        public void isInSearchCollider(Collider collider, bool patrolling)
        {
            SearchCollider sc = collider.GetComponent<SearchCollider>();
            if (sc != null)
            {
                sc.startSearchingArea(controller, patrolling);
                controller.policeBase.inSearchArea = true;
            }
        }

        internal void stopCollideWith(Collider collider)
        {
            SearchCollider sc = collider.GetComponent<SearchCollider>();
            if (sc != null)
            {
                // Leaving the area turns off the Animator on the search collider's parent.
                sc.transform.parent.GetComponent<Animator>().enabled = false;
                controller.policeBase.inSearchArea = false;
            }                 

        }
        #endregion

        /// <summary>
        /// Only the first vehicle of the squad is checked, so the squad needs at least one vehicle.
        /// Army vehicles and the fire plane cannot drive back, and the fire plane is returned
        /// through takeBackReinforcement instead.
        /// </summary>
        public bool canBackToBase()
        {
            bool ok = controller.policeBase.squad.vehicles[0].ofType.type!="army" && controller.policeBase.squad.vehicles[0].ofType.id!="ve_fireplane";
            if (!ok && controller.policeBase.squad.vehicles[0].ofType.id == "ve_fireplane")
            {
                Singleton<GameManager>.instance.takeBackReinforcement(controller.policeBase);
            
            }

            return ok;
        }

    }
}
