/*
 * Builds a fire-type member with no marksmanship, driving and technical skill each random between
 * 0.5 and 1, a random rank from 0 to 3 with experience at rank times 1000, and fire behavior
 * parameters.
 */
namespace Call911.GameLogic
{
	using System;
	using UnityEngine;

	[Serializable]
	public class Fireman : TeamMember
	{
		public Fireman()
		{
			type = "fire";
			fighter = new Fighter(this);
            fighter.marksmanship = 0;
            drivingSkill = 0.5f + UnityEngine.Random.value * 0.5f;
			skill = 0.5f + UnityEngine.Random.value * 0.5f;
			appearance.rank = UnityEngine.Random.Range(0, 4);
			experience = appearance.rank * 1000;

			appearance.randomTeammemberFace();
			appearance.hatNo = 3;
			getBehavior().setParametersFire();
            getBehavior().member = this;
        }
	}

}
