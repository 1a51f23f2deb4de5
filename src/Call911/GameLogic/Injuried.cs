/*
 * Represents an injured person at a scene, plus a follow-up state for someone who still needs
 * hospital transport. An untreated Injuried changes HP by hpChange per unit of virtual time and
 * dies at zero or below. First aid works timeToResolve down from 60 by the resolver's efficiency.
 * A light injury then just finishes. A heavy one is loaded into the resolver's vehicle if it has
 * room; otherwise it is replaced, under the same id, by an InjuriedToHospital that waits for a
 * unit with a free medical place.
 */
using System.Xml.Serialization;
using Assets.Scripts.GameLogic;
using UnityEngine;
using Call911.General;
using Call911.Managers;
using System;

namespace Call911.GameLogic
{
	public class Injuried: EventPerson
    {
        [XmlIgnore]
        public Fightable whatWasIt;

        public float hpChange;
        /// <summary>
        /// Counts down so that damage numbers appear about once per time unit.
        /// </summary>
        float timeToShowDamage=1;

        public Injuried ()
		{
		}

        public Injuried(EventScene es, PersonDetails personDetails = null)
        {
            scene = es;
            // First aid needs 60 units of work.
            timeToResolve = 60;

            if (personDetails != null)
            {
                this.appearance = personDetails;
            }
            setIconOverlay("Icons/OnSite/on_site_bleeds", true);
            personTypeCode = "Injured";
        }

		public override string getPersonTypeCode ()
		{
			// Only a negative hpChange gives HeavyInjured here, while getName and getCode treat
			// any nonzero hpChange as heavy.
			if (this.hpChange < 0)
				return "HeavyInjured";
			return this.personTypeCode;
		}
		
		public override void startResolveBy(TeamMember member)
		{
			base.startResolveBy(member);
				UnityEngine.Debug.Log("INJURED IS BEEING RESOLVED!");
				setIconOverlay("Icons/OnSite/on_site_medical",true);
		}
		
		
		public override string getName ()
		{
			if(string.IsNullOrEmpty(text)==false)
				return this.text;

			if(this.hpChange!=0)
				return "" + this.appearance.name+" " + LocalizationEditor.LEManager.Get("ee.heavyinjured");
			
			return "" + this.appearance.name+" "+ LocalizationEditor.LEManager.Get("ee.injured");
		}

        public override bool resolve(MemberBehavior resolver)
        {
            // For example, efficiency 2 and a delta of 0.5 remove 1 per call, so 60 calls finish
            // the treatment.
            this.timeToResolve -= resolver.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();

            if (this.timeToResolve <= 0)
            {
                GameManager.instance.levelData.statistics.firstAidGiven++;
				setIconOverlay("Icons/OnSite/on_site_medical",false);
                this.addReportEntry();
                // A zero hpChange means a light injury, which needs no transport.
                if (this.hpChange != 0)
                {
                    if (resolver.member.assignedTo.uiElement.hasFreeMedicalPlace())
                        resolver.member.assignedTo.uiElement.takeInjuried(this);
                    else
                    {
                        resolver.tellOnRadio("medical",240);


                        // Removal comes first because the replacement is added under this
                        // element's id.
                        scene.removeElement(this);
                        scene.addElement(this.id, new InjuriedToHospital(scene,this.appearance));
                    }
                }
                return true;
            }
            else
                return false;
        }
						
		public override bool isResolved ()
		{
			if(this.timeToResolve<=0)
			    return true;
			
			return false;
		}
		
		public override void iterate (float virtualTime)
		{
			if(isActive)
			{
				timeToShowDamage-=virtualTime;
				if(iconObject!=null && timeToShowDamage<0 && this.hpChange<0)
				{
					timeToShowDamage=1;
					iconObject.showDamage((int)this.hpChange);
				}
				// Health changes only while nobody is treating the person. For example, hpChange
				// -0.5 drains 100 HP in 200 time units.
				if(resolvers.Count==0)
					this.fighter.healthPoints+=this.hpChange*virtualTime;
				if(this.fighter.healthPoints<=0)
					this.die();
			}
		}
		
		public override void notifyInjuried ()
		{
			//Nothing, its here already
		}

		public override void addReportEntry()
		{
			
			scene.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.first_aid").Replace("{1}",this.appearance.name));

		}

		public override string getCode()
		{
			if(this.hpChange!=0)
				return "INJURED.HEAVY";
			return "INJURED";
		}
	}


    /// <summary>
    /// Waits at the scene without health changes until a unit with a free medical place collects
    /// it; taken then marks it resolved.
    /// </summary>
    class InjuriedToHospital : Injuried
    {
        bool taken;
        public InjuriedToHospital(EventScene es, PersonDetails appearance)
        {
            scene = es;
            this.appearance = appearance;
            typeName = LocalizationEditor.LEManager.Get("ee.needmedt");
            setIconOverlay("Icons/OnSite/on_site_tohospital", false);
        }

        public override string getName()
        {
            string returnString = "";
            if(!string.IsNullOrEmpty(this.text))
                  returnString+=this.text;
            else returnString+=appearance.name;
            returnString = returnString + " " + typeName;
			
			return returnString;
        }

        public override string getCode()
        {
            return "INJURED.TOHOSPITAL";
        }

        public override void iterate(float virtualTime)
        {
            //Do nothing
        }

        /// <summary>
        /// Fails, and is retried later, while the resolver's unit has no free medical place.
        /// </summary>
        public override bool resolve(MemberBehavior resolver)
        {
            if (resolver.member.assignedTo.uiElement.hasFreeMedicalPlace())
            {
                resolver.member.assignedTo.uiElement.takeInjuried(this);
                taken = true;
                return true;
            }
            else
                return false;
        }

        public override void addReportEntry()
        {
        }

        public override bool isResolved()
        {
           
            return taken;
        }
    }

}
