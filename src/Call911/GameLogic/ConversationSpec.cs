/*
 * Describes one scheduled call: the conversation id, the duty day and list slot it fills, and
 * element ids to mark as already clicked.
 */
using System.Collections.Generic;

namespace Call911.GameLogic
{
	public class ConversationSpec
	{
		public string callID;
		public int dutyDay;
		public int order;
		public List<string> deactivatedIds;

		public ConversationSpec()
		{
		}

		public ConversationSpec(string callID, int dutyDay, int order, List<string> deactivatedIds = null)
		{
			this.callID = callID;
			this.dutyDay = dutyDay;
			this.order = order;
			this.deactivatedIds = deactivatedIds;
		}
	}
}
