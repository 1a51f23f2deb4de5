namespace Call911.Managers
{
    using Call911.General;
    using UnityEngine;

    /// <summary>
    /// The map camera rig: it glides to an object and can keep tracking it as it moves; map
    /// objects get the scale that suits the camera.
    /// </summary>
    public class CameraWork : Singleton<CameraWork>
    {
        /// <summary>
        /// Share of the distance to the followed object closed per second (real time).
        /// </summary>
        public float followSpeed = 5f;

        public float objectScale = 1f;

        private Transform followed;
        private bool track;

        public void setObjectScale(Transform mapObject)
        {
            mapObject.localScale = Vector3.one * objectScale;
        }

        /// <summary>
        /// Brings the camera over target; with track it stays over it as it moves, otherwise it
        /// stops once there.
        /// </summary>
        public void follow(Transform target, bool track = true)
        {
            followed = target;
            this.track = track;
        }

        private void LateUpdate()
        {
            if (followed == null)
            {
                return;
            }
            Vector3 target = new Vector3(followed.position.x, followed.position.y, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, target, Mathf.Min(1f, followSpeed * Time.unscaledDeltaTime));
            if (!track && Vector3.Distance(transform.position, target) < 0.1f)
            {
                followed = null;
            }
        }
    }
}
