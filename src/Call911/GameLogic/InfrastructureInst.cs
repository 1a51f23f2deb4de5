/*
 * A placed infrastructure item: map coordinates, a position not serialized, and its type, which
 * can be restored from ofTypeId.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Call911.General;
using Call911.Managers;
using Assets.Scripts.GameLogic;

namespace Call911.GameLogic
{
	[Serializable]
	public class InfrastructureInst : GameLogicObject
	{
		public double lat;
		public double lon;
        [NonSerialized]
        public Vector3 position;

		public InfrastructureType ofType; 
		public MapPoint mp;

		public InfrastructureInst(){}        

		public InfrastructureInst(InfrastructureType type)
		{
			this.ofType = type;
			this.ofTypeId=type.ofTypeId;

		}
				
		public override Sprite getSprite()
		{
			// The type is looked up from ofTypeId the first time it is needed and kept afterwards.
			if(ofType==null)
				this.ofType = GameContent.instance.getInfastructureTypeById(this.ofTypeId);

			return ofType.getSprite();
		}
	}

}
