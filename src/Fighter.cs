/*
 * Holds a combatant's health, marksmanship and shot timer, and carries out shooting and damage for
 * its Fightable owner. shootAt notifies the target, animates the icon, resets the delay before the
 * next shot, and hits when a random roll falls below marksmanship. takeDamage uses the weapon's
 * damage, halved for targets with a vest. changeHPBy reports death below 0 and injury below 50.
 */
using Call911.General;
using Call911.Report;
using System.Xml.Serialization;
using System;
using Call911.Assets;
using Assets.Scripts.GameLogic;
using Call911.GameLogic;

[Serializable]
public class Fighter
{
	[XmlIgnore]
    [UnityEngine.SerializeField]
	public Fightable fighter;
	public float marksmanship;
	[System.NonSerialized][XmlIgnore]
	public OnSiteElementUI fightIcon;
	
	public float healthPoints = 100;
	[XmlIgnore]
	public float timeToShoot = 3f;

    public Fighter(Fightable parent)
    {
        fighter = parent;
    }
    public Fighter() { }

    public bool hasVest()
    {
		if(fighter==null)
			{
			UnityEngine.Debug.LogError("fighter==null!");
			return false;
				}
        return fighter.hasVest();
    }

    public EquipmentInstance getWeapon()
    {
		if(fighter==null)
			{
			UnityEngine.Debug.LogError("fighter==null!");
			return null;
				}
        return fighter.getWeapon();
    }

    public void changeHPBy(float value)
    {
        healthPoints += value;
		// Notifications fire on every change, not just when a threshold is crossed. For example,
		// 60 minus 15 gives 45, which reports an injury; exactly 0 also counts as injured.
		if(healthPoints<0)
			fighter.notifyDead();
		else if(healthPoints<50f)
			fighter.notifyInjuried();
        if (fightIcon != null)
			fightIcon.showDamage((int)value);
    }

	public void takeDamage( Fightable shooter, EquipmentInstance weapon )
    {
	    // Without a weapon, a hit does 5 damage.
	    int damage = 5;
		if(weapon!=null)
	       damage=weapon.getDamage();
		if (hasVest() == true)
        {
            // Integer division rounds down, so 5 damage against a vest costs 2 HP.
            changeHPBy(-damage/2);
			if(fightIcon!=null)
            	fightIcon.showVest();

        }
        else
        {
            changeHPBy(-damage);
        }
    }
		
	public void shootAt( Fightable target )
	{
		target.notifyIsShotAtBy(this.fighter);
		if(fightIcon!=null)
		{
			fightIcon.fire();
            fightIcon.drawLine();
		}
		// Without a weapon, the next shot waits 0.8 to 1.2; with a weapon, it waits the weapon's
		// time scaled by 0.5 to 1.5.
		timeToShoot=UnityEngine.Random.Range(0.8f,1.2f);
		if(getWeapon()!=null)
		    timeToShoot=getWeapon().getTimeToShoot()*UnityEngine.Random.Range(0.5f,1.5f);

		// The roll lies in [0, 2.5), so marksmanship 1 hits 40% of the time and 2.5 or more always
		// hits.
		if(UnityEngine.Random.value*2.5f<fighter.getMarksmanship())
		{
            target.takeDamage(fighter, getWeapon());
		}
		
	}
}
