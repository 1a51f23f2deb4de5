/*
 * Builds a medical-type member with no marksmanship, driving and first aid each random between 0.5
 * and 1, a random rank from 0 to 3 with experience at rank times 1000, and medical behavior
 * parameters.
 */
namespace Call911.GameLogic
{
	using System;
	using UnityEngine;

	[Serializable]
	public class Medic : TeamMember
	{
		public Medic() :
			base()
		{
			type = "medical";
			fighter = new Fighter(this);
            fighter.marksmanship = 0;
            drivingSkill = 0.5f + UnityEngine.Random.value * 0.5f;
			firstaid = 0.5f + UnityEngine.Random.value * 0.5f;
			appearance.rank = UnityEngine.Random.Range(0, 4);
			experience = appearance.rank * 1000;

			appearance.randomTeammemberFace();
			appearance.hatNo = 2;
			getBehavior().setParametersMed();
            getBehavior().member = this;
        }
	}

}
