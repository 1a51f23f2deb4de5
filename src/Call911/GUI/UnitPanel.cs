namespace Call911.GUI
{
    using Call911.Behaviour;
    using Call911.Managers;
    using Call911.Police;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// A row for one unit (units tab, report scene) or for a reinforcement on offer. A unit's row
    /// shows its current state and selects the unit when clicked.
    /// </summary>
    public class UnitPanel : MonoBehaviour
    {
        public Text number;
        public Image icon;
        public Graphic pin;
        public Text title;
        public Text details;
        public Image stateIcon;
        public GameObject inactiveImage;

        /// <summary>
        /// What a click on the row does: selects the unit.
        /// </summary>
        public UnityAction clicked;

        private PoliceBase unit;

        /// <summary>
        /// A unit's row (unit set) shows its code and state; a reinforcement's row shows its seats
        /// for crew and for carried people (towed) and its price.
        /// </summary>
        public void setForunit(int no, string type, Sprite sprite, string code, PoliceBase unit, int seats, int towed, string price)
        {
            this.unit = unit;
            number.text = no.ToString();
            icon.sprite = sprite;
            pin.color = UnitsColors.instance.getColor(type);
            if (unit != null)
            {
                title.text = code;
                clicked = () => GameManager.instance.gameEvents.RaiseOnPoliceSelect(unit);
            }
            else
            {
                title.text = price;
                details.text = seats + " / " + towed;
            }
        }

        private void Update()
        {
            if (unit != null && unit.behaviour != null)
            {
                PoliceBehaviourComponent behaviour = unit.behaviour;
                behaviour.checkCacheUpdate();
                stateIcon.sprite = behaviour.getStateIconCached();
                details.text = behaviour.getStateNameCached();
            }
        }
    }
}
