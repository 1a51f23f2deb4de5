namespace Call911.Managers
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Call911.GameLogic;

    /// <summary>
    /// Counts of one duty (LevelData.statistics) or of the whole city (LevelData.globalStatistics).
    /// The reports and crew events of the duty are kept only while the game runs.
    /// </summary>
    public class Statistics
    {
        public int dutiesDone;
        public int dutiesOneCityMode;
        public int chapter;
        public float reputation;
        public int maxReputationToGet;
        public int reportsDoneTotal;
        public int unresolvedReports;
        public int criminalsCatched;
        public int injuriedInHospital;
        public int firstAidGiven;
        public int death;
        public int ticketsGivenTotal;
        public int ticketsGivenTotalValue;
        public int financialAwards;
        public bool overtime;

        [XmlIgnore]
        public List<ReportInstance> removedReports = new List<ReportInstance>();

        /// <summary>
        /// What happened to crew members during the duty, for the duty summary.
        /// </summary>
        [XmlIgnore]
        public List<TeamMemberEvent> teamMemberEvents = new List<TeamMemberEvent>();

        /// <summary>
        /// The reputation the duty's finished reports could have given at best: the sum of their
        /// largest opinions.
        /// </summary>
        public int getMaxDutyReputation()
        {
            float sum = 0;
            foreach (ReportInstance report in removedReports)
            {
                sum += report.getFinalOpinionEVER();
            }
            return (int)sum;
        }

        /// <summary>
        /// Reputation earned as a percentage of the reputation that could be earned, truncated;
        /// 0 when nothing could be earned. For example 30 of 40 gives 75.
        /// </summary>
        public int getEfficiency(int maxReputation)
        {
            if (maxReputation <= 0)
            {
                return 0;
            }
            return (int)(reputation * 100f / maxReputation);
        }

        public void addTeamMemberEvent(TeamMember member, TeamMemberEvent.TeamMemberEventType type)
        {
            teamMemberEvents.Add(new TeamMemberEvent(member, type));
        }
    }
}
