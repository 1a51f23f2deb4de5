namespace Call911.GameLogic
{
    /// <summary>
    /// Anything that takes part in a fight on a scene: team members and the scene's people.
    /// </summary>
    public interface Fightable
    {
        bool hasVest();

        EquipmentInstance getWeapon();

        void notifyDead();

        void notifyInjuried();

        void notifyIsShotAtBy(Fightable shooter);

        float getMarksmanship();

        void takeDamage(Fightable shooter, EquipmentInstance weapon);

        float getHealthPoints();

        OnSiteElementUI getOnSiteElement();
    }
}
