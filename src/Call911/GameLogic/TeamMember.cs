/*
 * Holds one responder's stats, two equipment slots and squad link, and derives fire resistance,
 * salary, marksmanship, efficiency buffs and tooltip text from them. Gameplay reaches it through
 * the Fightable and on-site interfaces. Injury and death both lead to makeInjuried, which takes
 * the member out of its squad, can return it to the level's unassigned list, and adds an Injuried
 * element to the scene. The squad link and behavior are left out of serialization. getBehavior
 * builds a new behavior if the field is ever null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Call911.Managers;

namespace Call911.GameLogic
{
	/// <summary>
	/// XmlInclude lets XmlSerializer write and read the three subclasses through a TeamMember
	/// reference.
	/// </summary>
	[Serializable]
	[XmlInclude(typeof(Policeman))]
	[XmlInclude(typeof(Medic))]
	[XmlInclude(typeof(Fireman))]
	public class TeamMember:GameLogicObject, Fightable, IOnSiteElement {

	    public EquipmentInstance equipment1;
		public EquipmentInstance equipment2;
		/// <summary>
		/// Null when the member is in no squad; unassignThis, moveToInjured and takeDamage require
		/// it to be set.
		/// </summary>
		[NonSerialized]
	    [XmlIgnore]
		public PoliceSquad assignedTo;
	    public float experience;
		public int salary = 200;
        public float drivingSkill;
        public Fighter fighter;
        /// <summary>
        /// Not written to XML; each subclass constructor sets it, and getFireResistance compares it
        /// with fire.
        /// </summary>
        [XmlIgnore]
		public string type;
		public float firstaid;
        public float skill;
		
		/// <summary>
		/// Health regained per duty; getTooltip divides missing health by it to count duties until
		/// full health.
		/// </summary>
		[XmlIgnore] public static int hpRecoveryPerDuty = 10;
        public PersonDetails appearance = new PersonDetails();
		[NonSerialized]
		[XmlIgnore]		
		private MemberBehavior behavior = new MemberBehavior();

		public TeamMember()
		{
			price = 2000;
		}
		/// <summary>
		/// The first match wins, best protection first: fire suit 1, fire mask 0.8, search vest
		/// 0.65, a firefighter with none of these 0.5, anyone else 0.25. For example, a medic with
		/// a search vest gets 0.65.
		/// </summary>
		internal float getFireResistance()
		{
			if (hasFireSuit()) return 1;
			if (hasEquipment("e_firemask")) return 0.80f;
			if (hasEquipment("e_searchvest")) return 0.65f;
			if (type == "fire") return 0.5f;

			return 0.25f; 
		}
		/// <summary>
		/// Salary times the sum of rank / 6 and a difficulty multiplier (2 on expert, 1.5 at
		/// difficulty 3, else 1), truncated. For example, 200 at rank 3 gives 300, or 500 on
		/// expert.
		/// </summary>
		public int getSalary()
		{
			float salaryMultiplier = 1;
		    if (GameManager.instance.IsExpertDifficulty)
		    {
                salaryMultiplier = 2;
		    }
            else if (GameManager.instance.levelData.difficulty == 3f)
            {
                salaryMultiplier = 1.5f; 
            }


			return (int)(salary * (appearance.rank / 6.0f + salaryMultiplier));
		}

		internal void moveToInjured()
		{
			unassignThis();
			ManagmentManager.instance.returnMemberToResources(this);
		}

		/// <summary>
		/// Rank is recomputed as whole thousands of experience, capped at 6. For example, 2500 plus
		/// 600 gives 3100 and rank 3. Any rank change, including a drop from negative points, logs
		/// NEW_LEVEL, and reaching 6 requests the advanced achievement.
		/// </summary>
		public void addExperience(float points)
		{
			experience += points;
			int oldRank = appearance.rank;
			appearance.rank =(int)( experience / 1000f);
			if (appearance.rank > 6) appearance.rank = 6; 
			
			if (oldRank != appearance.rank)
			{
				GameManager.instance.levelData.statistics.addTeamMemberEvent(this, TeamMemberEvent.TeamMemberEventType.NEW_LEVEL);
				if (appearance.rank == 6)
				{
					AchievementManager.instance.unlockAchievement(Achievements.achiv_advanced.ToString());
				}				
			}
		}

		public void unassignThis() {
			assignedTo.unassignPoliceman(this);
			assignedTo = null;
		}

		public void assignEquipmentToMember(EquipmentInstance equip) {
			equip.assignedToPoliceman = this;
		}

		/// <summary>
		/// Clears only the slot holding this same instance; if both slots hold it, only equipment1
		/// is cleared.
		/// </summary>
		public void unassingEquipmentFromPoliceman(EquipmentInstance equip) {
			equip.assignedToPoliceman = null;
		    if (equip == equipment1) equipment1 = null;
		    else if (equip == equipment2) equipment2 = null;
		}

		internal bool hasEquipment(string typeId)
		{
			return (equipment1 != null && equipment1.ofTypeId.Equals(typeId)) || (equipment2 != null && equipment2.ofTypeId.Equals(typeId));
		}

		/// <summary>
		/// A member under 50 health points cannot work.
		/// </summary>
		public bool canWork()
		{
		    if (fighter.healthPoints < 50f)
		        return false;

            return true;
			
		}

		public void notifyIsShotAtBy(Fightable shooter)
		{			
			getBehavior().attackedBy(shooter);
		}

		/// <summary>
		/// The squad's first vehicle blocks the hit with probability equal to its armour. For
		/// example, armour 0.3 lets about 70 percent of hits reach the fighter. The attacker is
		/// reported to the behavior either way. Requires a squad with at least one vehicle.
		/// </summary>
		public void takeDamage(Fightable shooter, EquipmentInstance weapon)
		{
            behavior.attackedBy(shooter);
			if (!(UnityEngine.Random.value < assignedTo.vehicles[0].ofType.armour))
			{
				fighter.takeDamage(shooter, weapon);
			}
		}

		public void shootAt(Fightable target)
		{
			fighter.shootAt(target);
		}

		public float getHealthPoints()
		{
			return fighter.healthPoints;
		}

		public void notifyInjuried()
		{			
		    makeInjuried();
		}
		/// <summary>
		/// Death takes the same path as injury.
		/// </summary>
		public void notifyDead()
		{			
		    notifyInjuried();
		}

        /// <summary>
        /// Returning early when the member has no squad any more, or the squad no longer lists
        /// it, makes a repeated report do nothing. That check must come before unassignThis,
        /// which clears assignedTo.
        /// </summary>
        private void makeInjuried()
        {            
            if (assignedTo == null || !assignedTo.members.Contains(this))
            {
                Debug.LogWarning("Not assigned anymore - not doing");                
                return;
            }

            behavior.tellOnRadio("officerdown", 5, true, string.Empty, true);
            behavior.scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.injured_on_duty").Replace("{1}", appearance.name));

            // Members of a reinforcement squad are not returned to the unassigned list, and a
            // member already listed is not added twice; equipment is removed only when the member
            // is added.
            if (!GameManager.instance.levelData.unassignedPoliceman.Contains(this) && !assignedTo.reinforcements)
		    {
		        ManagmentManager.instance.removeEquipmentsFromMember(this);
                GameManager.instance.levelData.unassignedPoliceman.Add(this);
		    }

            // Must come after the reinforcements check above, because it clears assignedTo.
            unassignThis();
            

            GameManager.instance.levelData.statistics.addTeamMemberEvent(this,TeamMemberEvent.TeamMemberEventType.HEAVILY_INJURED);

            behavior.leaveReport();
            string name = this.appearance.name;
            // The Injuried element takes over this fighter and its current health. Its hpChange is
            // a negative value drawn between the two bounds, and whatWasIt links it back to this
            // member.
            Injuried inj = new Injuried(behavior.scene, this.appearance);
            inj.fighter = this.fighter;
            inj.setHealthPoints(this.getHealthPoints());
            inj.hpChange = UnityEngine.Random.Range(-0.05f,-0.5f);
            inj.whatWasIt = this;
		    
            behavior.scene.addElement(name, inj);
		}

		/// <summary>
		/// Replaces a missing behavior, logs an error and links the new one back to this member.
		/// Several methods read the field directly and rely on it being set.
		/// </summary>
		public MemberBehavior getBehavior()
		{
            if (behavior ==null)
		    {
                Debug.LogError("NULL BEHAVIOR!");
                behavior = new MemberBehavior();
                behavior.member = this;
		    }

		    return behavior;
		}

		public String getText()
		{
			String text = getTooltip();

			if (behavior.state == MemberBehavior.MemberState.FIGHTING)
				text+="\n" + LocalizationEditor.LEManager.Get("unitstatus.FIGHT") + "!";
			else if (behavior.workTarget != null)
				text += "\n" + LocalizationEditor.LEManager.Get("ee.nowresolving")
						.Replace("{1}", behavior.workTarget.getName());
			return text;
		}

        /// <summary>
        /// Outside duty mode, an injured member shows the duties needed to reach full health,
        /// rounded up; for example, 73 health gives ceil(27 / 10) = 3. Health appears only below
        /// 100, marksmanship only above 0, and driving, efficiencies and salary only outside duty
        /// mode.
        /// </summary>
        public override string getTooltip()
        {
            string text = string.Empty;

            text = appearance.name.ToUpper() + "\n";
            if (fighter.healthPoints < (100f) && !GameManager.instance.dutyMode)
            {
                int thatManyDuties = (int)System.Math.Ceiling( (100f - fighter.healthPoints) / hpRecoveryPerDuty);
                text += "\n" + (LocalizationEditor.LEManager.Get("memberPanel_injured").Replace("{1}", thatManyDuties.ToString()))+"\n";                
            }
            if (fighter.healthPoints < (100f))
                text += "\n" + LocalizationEditor.LEManager.GetLocString("Management.TMemberLabel.Health").Replace("{1}", ""+(int)fighter.healthPoints);
            if (getMarksmanship() > 0)
                text += "\n" + LocalizationEditor.LEManager.GetLocString("Management.TMemberLabel.Marksmanship").Replace("{1}", "" + (int)(getMarksmanship() * 100));

            if (!GameManager.instance.dutyMode)//no driving skils, salary and efficiencies in duty
            { 
                text += "\n" + LocalizationEditor.LEManager.GetLocString("Management.TMemberLabel.Driving").Replace("{1}", "" + (int)(drivingSkill*100));

                text += displayEfficiencies();
			    text += "\n" + LocalizationEditor.LEManager.GetLocString("Management.TMemberLabel.Salary").Replace("{1}",""+getSalary());			
            }

            return text;
        }

	    private string displayEfficiencies()
	    {
	        string text = "\n\n" + LocalizationEditor.LEManager.GetLocString("Management.TMemberLabel.Performance")+"\n";
            
	        text += getEffFor("CRIMINAL");
            text += getEffFor("INJURED");
            text += getEffFor("INJURED.HEAVY");
            text += getEffFor("FIRE");
            text += getEffFor("TECH");
            text += getEffFor("SEARCH");
	        return text;
	    }

	    /// <summary>
	    /// Codes with zero or negative efficiency add no line; others are shown to two decimals.
	    /// </summary>
	    private string getEffFor(string code)
	    {
	        float efficiency = behavior.getEfficiencyFor(code);
            if (efficiency>0)
                return LocalizationEditor.LEManager.GetLocString("eff." + code).Replace("{1}", efficiency.ToString("n2")) + "\n";

            return string.Empty;
	    }

		public OnSiteElementUI getRelatedElem()
		{
			if (getBehavior() != null && getBehavior().workTarget != null)
				return getBehavior().workTarget.iconObject;
			return null;
		}

		public bool hasVest()
		{
			return hasEquipment("e_vest") || hasEquipment("e_riotcont");
		}

		public bool hasFireSuit()
		{
			return hasEquipment("e_firesuit");
		}

		public override void buyThisType()
		{
			ManagmentManager.instance.addUnassignedMember(this);
			GameManager.instance.levelData.recruitablePoliceman.Remove(this);
		}

		/// <summary>
		/// Night vision adds 0.25, capped at 1; for example, 0.6 becomes 0.85 and 0.9 becomes 1.
		/// </summary>
		public float getMarksmanship()
        {
			float marksmanship = fighter.marksmanship;
			if (hasEquipment("e_nightvision"))
			{
			    float nightVisionBonus = 0.25f;
			    if (marksmanship + nightVisionBonus > 1)
			    {
			        marksmanship = 1;
			    }
                else
			        marksmanship += nightVisionBonus; 
			}
			return marksmanship;
		}

		/// <summary>
		/// Each item whose bonus string occurs in the code adds 0.5. Codes containing INJURED add
		/// first aid and codes containing TECH add skill. Because this is substring matching,
		/// INJURED.HEAVY gets the INJURED buffs too. For example, first aid 0.7 plus one matching
		/// item gives 1.2.
		/// </summary>
		internal float getBuffFor(string code)
		{
			float buff = 0;
			buff += getBuffFrom(equipment1, code);
			buff += getBuffFrom(equipment2, code);

			if (code.Contains("INJURED"))
				buff += firstaid;
			if (code.Contains("TECH"))
				buff += skill;

			return buff;
		}

		private float getBuffFrom(EquipmentInstance equipment, String code)
		{
			if (equipment != null && code.Contains(equipment.ofType.bonus))
			{
				return 0.5f;
			}
			return 0;
		}

		public override string getName()
		{
			return appearance.name;
		}

		/// <summary>
		/// equipment1 is returned when both slots hold weapons.
		/// </summary>
		public EquipmentInstance getWeapon()
		{
			if (equipment1 != null && equipment1.isWeapon())
				return equipment1;
			if (equipment2 != null && equipment2.isWeapon())
				return equipment2;
			return null;
		}

		public void tryToResolve(EventElement eventElement)
		{
			getBehavior().tryToResolve(eventElement);
		}
		public OnSiteElementUI getOnSiteElement()
		{
			return fighter.fightIcon;

		}

		public OnSiteElementUI getFightingElem()
		{
			if (behavior.shootTarget != null)
				return behavior.shootTarget.getOnSiteElement();
			return null;
		}
	}
}
