namespace Call911.Attacker
{
    using Call911.General;

    /// <summary>
    /// Something that can attack another actor.
    /// </summary>
    public interface IAttacker
    {
        void Attack(IActor target);

        void StopAttack();
    }
}
