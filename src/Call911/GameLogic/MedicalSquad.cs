/*
 * Declares MedicalSquad as an empty class with no fields or methods.
 */
using Call911.General;
using UnityEngine;
using Call911.Managers;
using System.Xml.Serialization;
using Call911.GameLogic;

namespace Call911.GameLogic {
	public class MedicalSquad {

	}

}
