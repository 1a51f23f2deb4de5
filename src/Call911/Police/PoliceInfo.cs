/*
 * Supplies IInfo for a PoliceBase, whose Name is always the fixed text "PoliceBase".
 */
using Call911.General;

namespace Call911.Police {
    public class PoliceInfo : BaseComponent<PoliceBase>,IInfo {
        public PoliceInfo() {
        }

        public string Name {
            get {return "PoliceBase";}
        }
    }
}
