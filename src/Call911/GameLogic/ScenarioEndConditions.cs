/*
 * Holds a scenario's end thresholds and checks them against game statistics: reputation passes
 * when the border is zero or reached.
 */
using System.Collections.Generic;
using UnityEngine;
using Call911.Managers;
using Assets.Scripts.General;
using Call911.General;

namespace Call911.GameLogic
{		
	/// <summary>
	/// Stores the conditions which have to be fulfilled in order to end the scenario
	/// </summary>
	public class ScenarioEndConditions
	{
		public List<string> necessaryCalls = new List<string>();
		public float reputationBorder;
		public int requiredAmount;
		public int requiredCallsNumber;
		public int efficiency;

		public ScenarioEndConditions()
		{
		}

		public bool checkReputation()
		{
			if (reputationBorder == 0 || GameManager.instance.levelData.globalStatistics.reputation >= reputationBorder)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Counts removed reports of necessaryCalls ids. Example: two removed, one resolved, with
		/// requiredCallsNumber 2, gives true.
		/// </summary>
		public bool checkCallsFailed()
		{
			int resolvedCount = 0;
			int removedCount = 0;
			foreach (ReportInstance report in GameManager.instance.levelData.statistics.removedReports)
			{
				if (report.conversation != null)
				{
					foreach (string needed in necessaryCalls)
					{
						if (report.conversation.id == needed)
						{
							removedCount++;
							if (report.wayResolved == ReportInstance.ResolveType.RESOLVED)
							{
								resolvedCount++;
							}
						}
					}
				}
			}
			return (resolvedCount < requiredCallsNumber && removedCount > 0);
		}
	}
}
