/*
 * Records one thing that happened to a team member, a rank change, death, injury or heavy injury,
 * with the enum values fixed at 0 to 3.
 */
namespace Call911.GameLogic
{
	public class TeamMemberEvent
	{
		public TeamMember member;
		public TeamMemberEventType type;

		public TeamMemberEvent(TeamMember member, TeamMemberEventType type)
		{
			this.member = member;
			this.type = type;
		}

		public enum TeamMemberEventType
		{
			NEW_LEVEL = 0,
			DEAD = 1,
			INJURED = 2,
			HEAVILY_INJURED = 3,
		}
	}
}
