/*
 * Component bound to a PoliceBase through BaseComponent, exposing parameterless AddItem and
 * RemoveItem methods.
 */
using Call911.General;

namespace Call911.Police {
    public class PoliceEquipment : BaseComponent<PoliceBase> {
        public PoliceEquipment() {
        }

        public void AddItem() {
        }

        public void RemoveItem() {
        }
    }
}
