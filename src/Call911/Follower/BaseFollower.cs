namespace Call911.Follower
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Call911.Assets;
    using Call911.Managers;
    using Call911.Map;
    using UnityEngine;

    /// <summary>
    /// Moves its object along a path of points in game time, speeding up by acceleration to
    /// maxSpeed (world units per game second), and draws the route left to drive. This base flies
    /// straight to the target; GroundFollower drives on the roads.
    /// </summary>
    public class BaseFollower : MonoBehaviour
    {
        /// <summary>
        /// A target this close (on the map plane) counts as reached.
        /// </summary>
        private const float NEAR_DISTANCE = 0.5f;

        /// <summary>
        /// A chase plans its route again after this much game time.
        /// </summary>
        private const float REPLAN_TIME = 1f;

        public float maxSpeed;

        /// <summary>
        /// Speed gained per game second; zero gives full speed at once.
        /// </summary>
        public float acceleration;

        public GroundFollower followedObject;

        /// <summary>
        /// The drawn route: index 0 is the destination, the last index is this object.
        /// </summary>
        public RoadScript pathObject;

        public IEnumerator MovingCoroutine;

        /// <summary>
        /// The points still to pass while moving, the destination last; null when standing.
        /// </summary>
        public List<Vector3> myPath;

        /// <summary>
        /// A report's follower draws no route.
        /// </summary>
        protected bool attached;

        private float speed;

        /// <summary>
        /// The distance to move in this frame.
        /// </summary>
        public float EffectiveSpeed
        {
            get { return speed * GameManager.instance.getGameTimeDelta(); }
        }

        public bool IsNearTarget(Vector3 target)
        {
            return Vector2.Distance(transform.position, target) < NEAR_DISTANCE;
        }

        /// <summary>
        /// Replaces any movement with a route to target; onEnd runs on arrival (never before the
        /// next frame).
        /// </summary>
        public void GoTo(Vector3 target, Action onEnd)
        {
            stopMoving();
            myPath = findPath(target);
            drawLine();
            MovingCoroutine = moveCoroutine(onEnd);
            StartCoroutine(MovingCoroutine);
        }

        /// <summary>
        /// Chases a moving runner until near it.
        /// </summary>
        public virtual void follow(GroundFollower runner)
        {
            stopMoving();
            followedObject = runner;
            MovingCoroutine = followCourtine();
            StartCoroutine(MovingCoroutine);
        }

        public void Abort()
        {
            stopMoving();
            followedObject = null;
            speed = 0f;
        }

        /// <summary>
        /// Draws the route: the points of myPath, or the followed runner when there is no path,
        /// from the destination back to this object.
        /// </summary>
        public void drawLine()
        {
            if (attached)
            {
                return;
            }
            if (!pathObject)
            {
                pathObject = PrefabsDatabase.instance.Spawn("PathLine").GetComponent<RoadScript>();
                MapBase map = FindObjectOfType<MapBase>();
                if (map)
                {
                    pathObject.transform.SetParent(map.PathsNode, false);
                }
            }
            List<Vector3> route = myPath ?? new List<Vector3> { followedObject.transform.position };
            pathObject.setRoadSize(route.Count + 1);
            for (int i = 0; i < route.Count; i++)
            {
                pathObject.SetPosition(i, route[route.Count - 1 - i]);
            }
            pathObject.SetLastPosition(transform.position);
        }

        /// <summary>
        /// The points to pass on the way to target, target last.
        /// </summary>
        protected virtual List<Vector3> findPath(Vector3 target)
        {
            return new List<Vector3> { target };
        }

        protected virtual IEnumerator followCourtine()
        {
            while (followedObject != null && !IsNearTarget(followedObject.transform.position))
            {
                myPath = findPath(followedObject.transform.position);
                drawLine();
                float replan = REPLAN_TIME;
                do
                {
                    yield return null;
                    replan -= GameManager.instance.getGameTimeDelta();
                }
                while (!step() && replan > 0f);
            }
            MovingCoroutine = null;
            stopMoving();
        }

        private IEnumerator moveCoroutine(Action onEnd)
        {
            do
            {
                yield return null;
            }
            while (!step());
            MovingCoroutine = null;
            stopMoving();
            if (onEnd != null)
            {
                onEnd();
            }
        }

        /// <summary>
        /// Moves this frame's distance along myPath, dropping the points passed; true once the
        /// path is driven.
        /// </summary>
        private bool step()
        {
            float distance = EffectiveSpeed;
            while (myPath.Count > 0)
            {
                Vector3 next = myPath[0];
                next.z = transform.position.z;
                float left = Vector3.Distance(transform.position, next);
                if (left > distance)
                {
                    transform.position = Vector3.MoveTowards(transform.position, next, distance);
                    break;
                }
                transform.position = next;
                distance -= left;
                myPath.RemoveAt(0);
            }
            if (pathObject)
            {
                pathObject.setRoadSize(myPath.Count + 1);
                pathObject.SetLastPosition(transform.position);
            }
            return myPath.Count == 0;
        }

        private void stopMoving()
        {
            if (MovingCoroutine != null)
            {
                StopCoroutine(MovingCoroutine);
                MovingCoroutine = null;
            }
            myPath = null;
            if (pathObject)
            {
                PrefabsDatabase.instance.Despawn(pathObject.gameObject);
                pathObject = null;
            }
        }

        private void Update()
        {
            if (MovingCoroutine == null)
            {
                speed = 0f;
            }
            else
            {
                speed = acceleration > 0f ? Mathf.Min(maxSpeed, speed + acceleration * GameManager.instance.getGameTimeDelta()) : maxSpeed;
            }
        }
    }
}
