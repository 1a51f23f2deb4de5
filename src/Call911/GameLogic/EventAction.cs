/*
 * Pairs an event element target with its id and a float value.
 */
using Call911.GameLogic;

namespace Call911.GameLogic
{
	public class EventAction
	{
		EventElement target;
		string targetID;
		float value;
		public EventAction ()
		{
			
		}
		
		public void doAction()
		{
		}
	}
}
