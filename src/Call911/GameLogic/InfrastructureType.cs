/*
 * Describes a buyable kind of infrastructure: id, name, description, price, homeFor and an icon
 * loaded by name from Resources. Buying switches the management and assignment UIs, creates an
 * instance, marks it as the one to place, adds it to the level's infrastructure, and adds a map
 * tag for it. It then shows the Auto button and a placement hint. getSprite prefers a sprite named
 * after the id, and getColor gives fixed colors for two ids.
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
	public class InfrastructureType :GameLogicObject
	{

		public string name; 
		public string description;
		[NonSerialized]
		[XmlIgnore]
		public Sprite icon;

        public string homeFor;

		[NonSerialized][XmlIgnore]
		public GameObject UIRootManagement;
		
		[NonSerialized][XmlIgnore]
		public Transform infoMessage;

		public double lat;
		public double lon;
        public string type;

        public InfrastructureType()
        {
        }

        public InfrastructureType(string id, string name, string description, int price, string homeFor)
		{
			
			this.ofTypeId=id;
			this.name=name;
			this.description=description;
			this.price=price;
            this.homeFor = homeFor;

			// The icon is looked up by display name; if no sprite has that name, the default
			// sprite is used.
			this.icon = Resources.Load<Sprite> ("Icons/Objects/" + name);

            if (this.icon == null)
            {
                this.icon = Resources.Load<Sprite>("Icons/Objects/" + "default");
            }
		}
		

		public void changeUI()
		{
			// Looks the management root up by exact object name each time the UI is switched.
			UIRootManagement = GameObject.Find("UIRoot (Management)");
			UIRootManagement.GetComponent<ManagmentManager>().ChangeState();		
			ManagmentManager.instance.UIRootAssignment.GetComponent<AssignmentManager>().ChangeState();			
		}

		public override void buyThisType()
		{
			changeUI();

			InfrastructureInst iInst=new InfrastructureInst(this);

			ManagmentManager.instance.setInfrastructureToBuy(iInst);
			// The instance joins the level data at purchase, before the player places it on the
			// map.
			GameManager.instance.levelData.infrastructure.Add(iInst);
			ManagmentManager.instance.addInfraLabelForTag(ManagmentManager.instance.CreateInfraTag(iInst));
            

			ManagmentManager.instance.UIRootAssignment.Find("Canvas/Auto").GetComponent<GUI.BaseWindow>().Show();
			infoMessage = ManagmentManager.instance.UIRootAssignment.Find("Canvas/InfoMessage/Text");
			infoMessage.GetComponent<UnityEngine.UI.Text>().text = "Click on the map where you want to place \nOR \nClick Auto button to place in random location";
		}
		
		
		public override Sprite getSprite()
		{
			// Without a sprite named after the id, the icon set by the constructor stays.
			Sprite sprite = Resources.Load<Sprite>("Icons/Objects/"+this.ofTypeId);
			if(sprite!=null)
				icon = sprite;
			return icon;
		}

		public Color getColor()
		{
			// Station ids are blue and fire station ids red; every other id is white.
			if(this.ofTypeId=="i_station")
				return new Color(0,0.4f,1);
			
			if(this.ofTypeId=="i_firestation")
				return new Color(1,0.1f,0.1f);
			return new Color(1,1,1);
			
			
		}
	}
}
