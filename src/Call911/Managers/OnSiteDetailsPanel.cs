/*
 * Builds the on-site lists of a scene: fill spawns one OnSiteElement entry per scene element under
 * criminalsPanel and one per crew member under membersPanel. Each entry is stored back on its
 * object (iconObject, fighter.fightIcon), which is how the remove methods later find and despawn
 * it. fill adds to the panels without clearing them first.
 */
namespace Call911.Managers
{
    using Call911.Assets;
    using Call911.GameLogic;
    using UnityEngine;

    /// <summary>
    /// What is happening on site: an entry for each element of the scene (criminalsPanel) and for
    /// each member of the crews there (membersPanel).
    /// </summary>
    public class OnSiteDetailsPanel : DetailsPanel
    {
        public GameObject criminalsPanel;
        public GameObject membersPanel;

        public void fill(EventScene scene)
        {
            foreach (EventElement element in scene.getElements().Values)
            {
                addElement(element);
            }
            foreach (Squad squad in scene.getSquads())
            {
                foreach (TeamMember member in squad.members)
                {
                    addPoliceman(member);
                }
            }
        }

        public void addElement(EventElement element)
        {
            OnSiteElementUI entry = makeEntry(criminalsPanel);
            entry.setForElement(element);
            element.iconObject = entry;
            // A person's fighter points at the same entry, so the entry is reachable through the
            // fighter as well as through iconObject.
            if (element is EventPerson)
            {
                (element as EventPerson).fighter.fightIcon = entry;
            }
        }

        public void removeElement(EventElement element)
        {
            // The null check makes removal do nothing for an element without an entry; clearing
            // the field makes a second call do nothing too.
            if (element.iconObject != null)
            {
                PrefabsDatabase.instance.Despawn(element.iconObject.gameObject);
                element.iconObject = null;
            }
        }

        public void addPoliceman(TeamMember member)
        {
            OnSiteElementUI entry = makeEntry(membersPanel);
            entry.setForMember(member);
            member.fighter.fightIcon = entry;
        }

        public void removePoliceman(TeamMember member)
        {
            if (member.fighter.fightIcon != null)
            {
                PrefabsDatabase.instance.Despawn(member.fighter.fightIcon.gameObject);
                member.fighter.fightIcon = null;
            }
        }

        /// <summary>
        /// Passing false to SetParent keeps the prefab's local layout instead of its world
        /// position.
        /// </summary>
        private static OnSiteElementUI makeEntry(GameObject panel)
        {
            GameObject entry = PrefabsDatabase.instance.Spawn("OnSiteElement");
            entry.transform.SetParent(panel.transform, false);
            return entry.GetComponent<OnSiteElementUI>();
        }
    }
}
