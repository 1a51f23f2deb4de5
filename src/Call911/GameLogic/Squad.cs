namespace Call911.GameLogic
{
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Call911.GUI;
    using UnityEngine;

    /// <summary>
    /// A unit: its vehicles and crew. The map object (uiElement, a PoliceBase) and the on-site panel
    /// exist only while a duty runs and are not saved.
    /// </summary>
    public abstract class Squad
    {
        public List<PoliceVehicleInstance> vehicles = new List<PoliceVehicleInstance>();
        public List<TeamMember> members = new List<TeamMember>();
        public int squadNo;
        public string code;
        public Vector2 assignedToPlace;

        [XmlIgnore]
        public Call911.Police.PoliceBase uiElement;

        [XmlIgnore]
        public UnitPanel onSiteUi;

        public abstract float getVehBuff(bool patrolling);

        public abstract bool isFighting();

        public abstract bool canWork();
    }
}
