/*
 * Generic living-thing behaviour component that satisfies IBehaviour; its state name is the empty
 * string, and the private subscribe and unsubscribe pair each take a GameEvents source.
 */
using Call911.General;
using Call911.Managers;


namespace Call911.Behaviour
{
    public class BehaviourComponent : BaseComponent<BaseLivingThing>, IBehaviour
    {
        #region IBehaviour implementation
        public void StartLogic()
        {
        }

        public void StopLogic()
        {
        }

        public string getStateName()
        {
            return string.Empty;
        }
        #endregion


        private void SubscribeToEvents(GameEvents events)
        { 
        }

        private void UnSubscribeFromEvents(GameEvents events)
        {
        }
    }
}
