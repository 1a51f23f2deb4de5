/*
 * Moves this object in a straight line toward a followed GroundFollower, one coroutine step per
 * frame, until it is near the target or the target is gone, keeping a two-point line from the
 * target to itself updated.
 */
using System.Collections;
using UnityEngine;

namespace Call911.Follower {
    public class AirFollower : BaseFollower {

        public AirFollower() {
        }

        protected override IEnumerator followCourtine() {
            while ((followedObject!=null)&&!IsNearTarget(followedObject.gameObject.transform.position)) {
                this.transform.position=Vector3.MoveTowards(this.transform.position, followedObject.gameObject.transform.position,this.EffectiveSpeed);
                if (pathObject && followedObject) {
                    pathObject.SetPosition(1, this.transform.position);
                    pathObject.SetPosition(0, this.followedObject.gameObject.transform.position);
                }
                yield return null;
            }
            
        }
        
        public override void follow(GroundFollower runner) {
            // Stopping the previous coroutine first keeps two loops from moving the object at
            // once.
            if (MovingCoroutine != null) { StopCoroutine(MovingCoroutine); }
            this.followedObject = runner;
            drawLine();
            MovingCoroutine = this.followCourtine();
            StartCoroutine(MovingCoroutine);
        }
        
    }
}
