/*
 * Counts a scene timer down by virtual time, logs whenever the whole-second value changes, and
 * runs its end actions once it drops below zero.
 */
using Call911.GameLogic;
using UnityEngine;

namespace Call911.GameLogic
{
	public class EventTimer : EventElement
	{
		public float timeLeft; 
		private int loggedSecond=0;
		public EventTimer (EventScene eventScene)
		{
			scene = eventScene;
		}


		public override void iterate (float virtualTime)
		{
			if (isActive)
			{
				timeLeft -= virtualTime;
				// The cast truncates, so 9.7 to 9.2 logs nothing, while 9.2 to 8.9 logs once.
				if(loggedSecond!=(int)timeLeft)
				{
				loggedSecond=(int)timeLeft;
				Debug.Log("Timer "+this.id+" TTL: "+timeLeft);
				}

				

				if (timeLeft < 0)
				{
					isActive = false;
					executeActionsOnEnd ();
				}
			
			}
		}
		
		public override string getName ()
		{
			
			return this.text.Replace("{1}",""+((int)timeLeft));
		}
		
		
		
		public override bool isResolved ()
		{
			if (timeLeft < 0 || isActive==false)
				return true;
			return false;
		}
		
		
	}
}
