/*
 * Declares FireSquad as an empty class with no fields or methods.
 */
using Call911.General;
using UnityEngine;
using Call911.Managers;

namespace Call911.GameLogic {
	public class FireSquad {
	
	}



}
