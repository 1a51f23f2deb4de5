/*
 * Singleton that holds no state and whose initialization hook performs no work.
 */
using UnityEngine;

using Call911.General;
using Call911.Managers;

namespace Call911.Managers{
	public class NotificationManager : Singleton<NotificationManager> {
		 
		
		// Use this for initialization
		protected override void InitializeSingleton ()
		{
			 
		}
		 
	}

}
