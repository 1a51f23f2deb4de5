/*
 * Gives a living-thing component the IAttacker contract: Attack takes a target actor and
 * StopAttack takes nothing.
 */
using Call911.General;

namespace Call911.Attacker
{
    public class BaseAttacker : BaseComponent<BaseLivingThing>, IAttacker
    {

        #region IAttacker implementation
        public void Attack(IActor target)
        {
        }
        public void StopAttack()
        {

        }
        #endregion
    }
}
