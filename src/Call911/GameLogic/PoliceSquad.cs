/*
 * Models a police squad from the vehicles and team members held in the base Squad lists, and
 * derives its seats, speed and search buff from them. A new squad takes the lowest free number and
 * a random voice, which assigning a driver may replace. Several methods read vehicles[0] as the
 * squad's type, so they need at least one vehicle assigned.
 */
using System;
using Call911.General;
using UnityEngine;
using Call911.Managers;
using System.Xml.Serialization;
using Call911.GameLogic;
using System.Collections.Generic;
using System.Linq;

namespace Call911.GameLogic {

	[Serializable]
	public class PoliceSquad : Squad {

		[NonSerialized, XmlIgnore]
		public SquadPanel squadLabel;

		internal string voiceId;

		[XmlIgnore]
		internal bool reinforcements;

		public PoliceSquad() {
		}

		public PoliceSquad(LevelData ld) {
		// The lowest number that no squad has. For example, squads numbered 3, 1 and 2 give 4.
		int number = 1;
			while (ld.squads.Exists(item => item.squadNo == number)) {
				number++;
			}
			base.squadNo = number;
			// Integer Random.Range excludes its upper bound, so this picks voice1 or voice2.
			voiceId = "voice" + UnityEngine.Random.Range(1, 3);
		}

		public bool assignVehicle(PoliceVehicleInstance vehicle) {
			// Accepts any vehicle into an empty squad, or one of the first vehicle's type while
			// fewer than that type's maxInTeam are assigned; with maxInTeam 2 and one vehicle, one
			// more of the same type fits.
			if ((vehicles.Count > 0 && vehicles.Count < vehicles [0].ofType.maxInTeam && vehicles [0].ofType == vehicle.ofType) || vehicles.Count == 0) {
				base.vehicles.Add (vehicle);
				vehicle.assignedTo = this;
				return true;
			}
			return false;
		}

		public bool assignPoliceman(TeamMember policeman,bool isDriver){
			policeman.assignedTo = this;
			members.Add (policeman);
			if (isDriver) {
				voiceId = (policeman.appearance.sex == "W" ? "voice3" : "voice" + UnityEngine.Random.Range(1, 3)); 
			}
			return true;
		}

		public void unassignVehicle(PoliceVehicleInstance vehicle){
			vehicles.Remove (vehicle);
		}

		public void unassignPoliceman(TeamMember policeman){
			members.Remove (policeman);
		}

		internal string getVoiceId(){
			return voiceId;
		}

		public float getMaxSpeed() {
			// Uses the best driving skill among all members: best skill 0.5 and maxSpeed 100 give
			// 100 * (0.25 + 0.5) = 75, further scaled by speedModif in a blizzard during
			// deployment mode.
			float driverSkill = 0f;
			foreach (TeamMember pm in members) {
				if (driverSkill < pm.drivingSkill)
					driverSkill = pm.drivingSkill;
			}
			if (ScenarioEvent.isBlizzard() && Singleton<GameManager>.instance.deploymentMode) {
				return vehicles [0].ofType.maxSpeed * (0.25f + driverSkill) * vehicles [0].ofType.speedModif;
			}
			return vehicles [0].ofType.maxSpeed * (0.25f + driverSkill);
		}

		public int getMaxPolicemen() {
			int maxPolicemen = 0;
			foreach (PoliceVehicleInstance vehicle in vehicles) {
				maxPolicemen += vehicle.ofType.teammembersSeats;
			}
			return maxPolicemen;
		}

		public int getMaxCriminals() {
			int maxCriminals = 0;
			foreach (PoliceVehicleInstance vehicle in vehicles) {
				maxCriminals += vehicle.ofType.criminalsSeats;
			}
			return maxCriminals;
		}

		public int getMaxInjuried() {
			return vehicles [0].ofType.placesInjuried;
		}

		public override bool canWork() {
			foreach(TeamMember member in members) {
				if (member.canWork())
					return true;
			}
			return false;
		}

		public override bool isFighting() {
			foreach(TeamMember member in members) {
				if (member.getBehavior().state == Call911.GameLogic.MemberBehavior.MemberState.FIGHTING)
					return true;
			}
			return false;
		}

		public override float getVehBuff(bool patrolling) {
			float result = 1f;
			// A SEARCH buff adds 4.5 for air vehicles and 0.5 otherwise, then is multiplied by 0.7
			// when not patrolling: air gives 5.5 patrolling and 3.85 not, ground 1.5 and 1.05; no
			// buff gives 1.
			if (vehicles [0].ofType.getBuff ().Contains ("SEARCH")) {
				if (vehicles [0].ofType.terrain == "air") {
					result += 4.5f;
				} else {
					result += 0.5f;
				}
				if (!patrolling) {
					result *= 0.7f;
				}
			} 
			return result;
		}
					
	}

}
