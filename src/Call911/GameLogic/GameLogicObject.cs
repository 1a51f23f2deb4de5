/*
 * Base for game objects identified by ofTypeId, with an XML-ignored price and virtual name,
 * tooltip, sprite and buy hooks for subclasses. Buying is unsupported unless a subclass overrides
 * it.
 */
using System;
using UnityEngine;
using Call911.General;
using Call911.Managers;
using System.Xml.Serialization;
using Call911.GameLogic;
using Assets.Scripts.GameLogic;


namespace Call911.GameLogic{
	[Serializable]
	public class GameLogicObject  {		

		public string ofTypeId=string.Empty;

		[XmlIgnore]
		internal int price;

		public virtual void buyThisType()
		{
			throw new NotSupportedException();
		}
		
		public virtual string getName()
		{
			return null;
		}
		
		
		public virtual string getTooltip()
		{
			return null;
		}
		
		public virtual Sprite getSprite()
		{
			Debug.Log("DEFAULT getSprite");
			return null;
		}
		
		public bool canSell()
		{
            // Exact type checks exclude subclasses of vehicles and equipment, while TeamMember
            // counts only through its subclasses.
            return GetType()==typeof(PoliceVehicleInstance) || 
                GetType()==typeof(EquipmentInstance) || 
                    GetType().IsSubclassOf(typeof(TeamMember));
		}

	}
}
