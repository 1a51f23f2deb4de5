/*
 * Exposes the info, follower and behaviour components of the same GameObject as properties. Each
 * is fetched through GetReference the first time it is read and then cached in its private field,
 * so later reads skip the lookup.
 */
namespace Call911.General
{
    using Call911.Follower;
    using UnityEngine;

    public class BaseLivingThing : MonoBehaviour, IActor
    {
        private IInfo info;

        private BaseFollower follower;

        private IBehaviour behaviour;

        public IInfo Info
        {
            get
            {
                return this.gameObject.GetReference<IInfo>(ref this.info);
            }
        }

        public BaseFollower Follower
        {
            get
            {
                return this.gameObject.GetReference<BaseFollower>(ref this.follower);
            }
        }

        public IBehaviour Behaviour
        {
            get
            {
                return this.gameObject.GetReference<IBehaviour>(ref this.behaviour);
            }
        }
    }
}
