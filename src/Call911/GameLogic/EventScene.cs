/*
 * Tracks the elements and squads present at one report's scene and advances them each game tick.
 * iterate moves active elements and every on-site member's behavior forward, working on copies so
 * the collections can change during the pass. addSquad registers an arriving squad, extends the
 * report's reaction time, starts each member's behavior, pulls the members into any running fight,
 * and then checks whether the scene is resolved. A scene is resolved when no conversation is
 * rolling and every active element other than a timer is resolved. In duty mode, resolving closes
 * the report and removes all squads.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Call911.General;
using UnityEngine;
using Call911.Managers;
using Assets.Scripts.GameLogic;
using Assets.Scripts.General;


namespace Call911.GameLogic
{
	public class EventScene
	{ 
		/// <summary>
		/// Excluded from XML serialization, unlike reportInstance.
		/// </summary>
		[XmlIgnore]
		public Call911.Report.ReportBase reportBase;
		public ReportInstance reportInstance;
		public bool fightOnGoing =false;
		/// <summary>
		/// Set by resolve in duty mode so that the closing steps run at most once.
		/// </summary>
		private bool resolved=false;
		public bool criminalsEscaped;

		/// <summary>
		/// Keyed by element id; addElement writes the key into el.id, which is how removeElement
		/// finds the entry again.
		/// </summary>
		internal NiceDictionary<string, EventElement> elements= new NiceDictionary<string, EventElement>();
		
		private List<Squad> squadsOnSite = new List<Squad> ();
		
		public EventScene ()
		{
		}
		
		public void iterate(float virtualTime)
		{
			// A zero step changes nothing, so the copies and calls are skipped.
			if (virtualTime==0f)
				return;
			// A snapshot is iterated because elements can be added or removed during the pass;
			// changing a Dictionary while enumerating it throws. An element removed mid-pass still
			// gets its turn if it is still active.
			var elementsTemp=new LinkedList<EventElement>(elements.Values);
			foreach(EventElement ee in elementsTemp)
				{
					if(ee.isActive)
						ee.iterate(virtualTime);
				}
			
			// Also a snapshot, because a squad can leave the scene while its members are iterated.
			var squadsOnSiteTemp=new List<Squad>(squadsOnSite);
			foreach(Squad squad in squadsOnSiteTemp)
				foreach(TeamMember  member in squad.members)
			{
				member.getBehavior().iterate(virtualTime);
			}


		}
		
		
		/// <summary>
		/// Squad members must be non-empty, because the first member is passed to checkResolved.
		/// </summary>
		public void addSquad(Squad s)
		{
			Singleton<TutorialManager>.instance.notifyAction(TutorialManager.TUTORIALACTION.UNITARRIVE);
			
			squadsOnSite.Add(s);
			
			reportBase.addResolvingPatrolUI(s.uiElement);
			reportBase.assignedTeams.Remove(s.uiElement); 
			
			float howMuch=60*4;

			//if search , then increase time.
			if(this.reportBase.reportInstance.ofType.type=="marker" && elements.ContainsKey("SEARCH"))
			{
				SearchElement se=(elements["SEARCH"] as SearchElement );
				ReportInstance searchedReport=se.searchedReport.reportInstance;
				
				howMuch=se.work;
				this.reportBase.reportInstance.timeLeftToReact+=howMuch;
				searchedReport.timeLeftToReact+=howMuch;

			}else
				this.reportBase.reportInstance.timeLeftToReact+=howMuch;
			
			// Every member gets this scene before any fight call reaches its behavior.
			foreach(TeamMember member in s.members)
				member.getBehavior().initiate(this);

            // fightOnGoing is set by notifyFightStartsBy, so squads arriving later join the fight
            // at once, with no particular criminal as the starter.
            if(fightOnGoing)
			{

				s.uiElement.behaviour.stateFighting.setActive();
				foreach(TeamMember member in s.members)
					member.getBehavior().fightStartsBy(null);
				
			}
			
			
			
			
			// A squad arriving at a scene with nothing left to do closes it straight away.
			checkResolved(s.members[0]);
			
			Singleton<TutorialManager>.instance.notifyAction(TutorialManager.TUTORIALACTION.SEND_UNIT_TO_MARKER);
		}
		
		internal void executeBombEffect()
		{
			Debug.LogWarning ("BOMB EFFECT!");
			if (this.reportInstance.reportWindow != null) {
				this.reportInstance.reportWindow.blink ();
			}
			var audioSource=ScenarioEventBehaviour.instance.GetComponent<AudioSource>();
			// Unity's integer Random.Range excludes the maximum, so the clip suffix is 2, 3 or 4.
			audioSource.clip=Resources.Load<AudioClip> ("Audio/Explosion"+UnityEngine.Random.Range(2,5));
			audioSource.Play();
			
			var elementsTemp=new LinkedList<EventElement>(elements.Values);
			foreach(EventElement ee in elementsTemp)
			{
				// IsSubclassOf matches only derived types, so a plain EventPerson is not hurt.
				if(ee.isActive && ee.GetType().IsSubclassOf(typeof(Call911.GameLogic.EventPerson)))
				{
					//10-110
					(ee as Call911.GameLogic.EventPerson).fighter.changeHPBy(UnityEngine.Random.Range(-10,-110));
				}
				
			}
			
			
			// The check runs per squad: a member with e_defuse spares only their own squad, and
			// the other squads are still hurt.
			for(int i=0;i<this.squadsOnSite.Count;i++)
			{
				//One defuser prevents damage to others
				var sqmembers=new List<TeamMember>(squadsOnSite[i].members);
				var defused=false;
				foreach(TeamMember member in sqmembers)
				{
					if(member.hasEquipment("e_defuse"))
					{
						defused=true;
					}
					
				}
				if(!defused)
				foreach(TeamMember member in sqmembers)
				{
					member.fighter.changeHPBy(UnityEngine.Random.Range(-10,-110));
				}
				
			}
			
		}

		/// <summary>
		/// Despawns the on-site UI only if it exists, makes each member leave the report, and then
		/// hands the squad's UI back from the resolving list.
		/// </summary>
		public void removeSquad(Squad s)
		{
			squadsOnSite.Remove (s);

			if (s.onSiteUi)
				Call911.General.Singleton<Call911.Assets.PrefabsDatabase>.instance.Despawn (s.onSiteUi.gameObject);

			foreach (TeamMember member in s.members)
				member.getBehavior ().leaveReport ();
			
			this.reportBase.removeResolvingPatrolUI(s.uiElement);
			s.uiElement.reportFinished ();
		}

		public List<Squad> getSquads()
		{
			return squadsOnSite;
		}

		/// <summary>
		/// With no elements at all, the result is true unless a conversation is rolling. Inactive
		/// elements and timers never block resolution.
		/// </summary>
		public bool isResolved()
		{
			
			
			if(this.reportInstance.isRollingConversation())
				return false;
			
			foreach(EventElement el in elements.Values)
			{
				if(el.isActive && !el.isResolved() && !(el is EventTimer))
					return false;
			}
			

			return true;
		}

		/// <summary>
		/// Overwrites any id already on el with the key. The on-site panel is only updated while a
		/// report window with that panel is open.
		/// </summary>
		public void addElement(string id,EventElement el)
		{
			el.id = id;
			elements.Add (id, el);
			this.reportInstance.refreshIcon ();
			if (reportInstance.reportWindow && reportInstance.reportWindow.onSiteDetailsPanel)
			{
				reportInstance.reportWindow.onSiteDetailsPanel.addElement(el);

			}
		}

		public void removeElement(EventElement ee)
		{
			elements.Remove(ee.id);
			this.reportInstance.refreshIcon ();
			if (reportInstance.reportWindow && reportInstance.reportWindow.onSiteDetailsPanel)
			{
				reportInstance.reportWindow.onSiteDetailsPanel.removeElement(ee);
			}
		}

        /// <summary>
        /// Returns the scene's own dictionary, so a caller's changes affect the scene directly.
        /// </summary>
        public Dictionary<string,EventElement> getElements()
        {
            return elements;
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public EventElement getElement(string id)
		{
			if(elements.ContainsKey(id))
				return elements[id];
			return null;
		}

		/// <summary>
		/// Exact type match, so subclasses of EventCriminal are left out, unlike in countType.
		/// </summary>
		public List<Fightable> getCriminals()
		{
			List<Fightable> crimsOnScene=new List<Fightable>();
			foreach(EventElement el in elements.Values)
			{
				if( el.GetType()==typeof(EventCriminal) && el.isActive)
				crimsOnScene.Add( (el as EventCriminal));
			}
			
			return crimsOnScene;
		}
		
		
		public List<FireJob> getFirejobs()
		{
			List<FireJob> firesOnScene=new List<FireJob>();
			foreach(EventElement el in elements.Values)
			{
				if( el.GetType()==typeof(FireJob) && el.isActive)
				firesOnScene.Add( (el as FireJob));
			}
			
			return firesOnScene;
		}
		
		
		/// <summary>
		/// Counts elements of type T or any subclass that are active and not yet resolved.
		/// </summary>
		internal int countType<T>()
		{
			int count=0;
			foreach(EventElement el in elements.Values)
			{
				if(el.GetType()==typeof(T) || el.GetType().IsSubclassOf(typeof(T)))
				{
					if(el.isActive && !el.isResolved())
					count++;
				}
			}
			
			return count;
		}
		
		
		/// <summary>
		/// Only active criminals in the fighting state with more than 50 HP count; exactly 50 is
		/// excluded.
		/// </summary>
		public List<Fightable> getFightingCriminals()
		{
			List<Fightable> crimsOnScene=new List<Fightable>();
			foreach(EventElement el in elements.Values)
			{
				if( el.GetType()==typeof(EventCriminal) && el.isActive)
				{
					EventCriminal ec=(el as EventCriminal);
					if(ec.state==CRIMINAL_STATES.STATE_FIGHTING && ec.getHealthPoints()>50f)
					crimsOnScene.Add( (el as EventCriminal));
				}
			}
			
			return crimsOnScene;
		}

		public List<Fightable> getMembers()
		{
			List<Fightable> retList=new List<Fightable>();
			foreach(Squad s in squadsOnSite)
			foreach(TeamMember tm in s.members)
				retList.Add(tm);
			return retList;
		}

			
		/// <summary>
		/// eventCriminal must be non-null because its name goes into the report entry.
		/// </summary>
		public void notifyFightStartsBy(EventCriminal eventCriminal)
		{
			if (this.reportInstance.reportWindow != null) {
				this.reportInstance.reportWindow.blink ();
			}
			int cntPols=0;
			// Counts squads whose first vehicle is a police vehicle, so each squad needs at least
			// one vehicle. Three or more unlock the achievement.
			foreach(Squad s in squadsOnSite)
			if(s.vehicles[0].ofType.type=="police")
					cntPols++;
			
			if(cntPols>=3)
			{
				AchievementManager.instance.unlockAchievement("achiv_tactical");
			}
			
			
			
			fightOnGoing=true;
			this.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.started_fight").Replace("{1}",eventCriminal.getName()));

			//some radio message
			if(squadsOnSite.Count>0)
			squadsOnSite[0].uiElement.tellOnRadio("underfire",120);
			
			


		
			foreach(Squad s in squadsOnSite)
			{
				s.uiElement.behaviour.stateFighting.setActive();
				foreach(TeamMember member in s.members)
					member.getBehavior().fightStartsBy(eventCriminal);
			}


			// Notifies only active elements whose exact type is EventCriminal.
			foreach(EventElement el in elements.Values)
			{
				if( el.GetType()==typeof(EventCriminal) && el.isActive)
					(el as EventPerson).notifyFightStarts();
			}

		}

		/// <summary>
		/// Only the given member's squad gets a new state: it returns to base if carrying criminals
		/// or injured people, and otherwise patrols. resolve then removes the squads.
		/// </summary>
		public void checkResolved(TeamMember member)
		{
			if(isResolved())
			{
				if(member.assignedTo.uiElement.criminalsInCar.Count>0 || member.assignedTo.uiElement.injuriedInCar.Count>0)
					member.assignedTo.uiElement.behaviour.getState().goToBase();
				else member.assignedTo.uiElement.behaviour.statePatrol.setActive();
				resolve();
			}
		}
		
		private void resolveMarker()
		{
			// The squads present now are all sent on to the searched report after the search
			// element is removed.
			if(elements.ContainsKey("SEARCH"))
			{
				SearchElement se=(elements["SEARCH"] as SearchElement );
				var squadTemp=new List<Squad>(this.squadsOnSite);
				this.removeElement(se);
				//goToReport
				
				foreach(Squad squad in squadTemp)
					squad.uiElement.GoToReport(se.searchedReport);
			}
		}
		
		private void resolve()
		{

            // Outside duty mode, nothing here runs and resolved stays false.
            if (GameManager.instance.dutyMode)
            {
			if(resolved)
				return;
			resolved=true;
		
			// With no squad on site, no resolution is recorded.
			if(this.squadsOnSite.Count>0)
			{
				reportBase.reportInstance.addReportEntry(LocalizationEditor.LEManager.Get("afterActionReport.successfully_resolved"));
				Call911.Police.PoliceBase policeBase=squadsOnSite[0].uiElement;
				
				if(reportInstance.ofType.type=="marker")
				{
					resolveMarker();
					// A marker with no conversation is destroyed without stats, and this method
					// removes no squads for it.
					if(this.reportInstance.conversation==null)
					{
						GameManager.instance.destroyReportWithoutStats(this.reportInstance);
						return;
					}
				}
				
				
				
				reportBase.resolvedBy(policeBase);
				this.removeAll();
				  
			}
            }
		}

		public void removeAll()
		{
			// A copy is needed because removeSquad removes each squad from squadsOnSite.
			var squadTemp=new List<Squad>(this.squadsOnSite);
			foreach(Squad s in squadTemp)
				removeSquad(s);
			
		}
	}
}
