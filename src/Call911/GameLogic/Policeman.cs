/*
 * Builds a police-type member with marksmanship and driving each random between 0.5 and 1, a
 * random rank from 0 to 3 with experience at rank times 1000, and police behavior parameters.
 */
namespace Call911.GameLogic
{
	using System;
	using UnityEngine;

	[Serializable]
	public class Policeman : TeamMember
	{
		public Policeman()
		{
			type = "police";
			fighter = new Fighter(this);
            fighter.marksmanship = 0.5f + UnityEngine.Random.value * 0.5f;
            drivingSkill = 0.5f + UnityEngine.Random.value * 0.5f;
			appearance.rank = UnityEngine.Random.Range(0,4);
			experience = appearance.rank * 1000;

			appearance.randomTeammemberFace();
			appearance.hatNo = 1;
			getBehavior().setParametersPol();
            getBehavior().member = this;
		}
	}
}
