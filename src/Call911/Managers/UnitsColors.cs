namespace Call911.Managers
{
    using Call911.General;
    using UnityEngine;

    /// <summary>
    /// The colour that marks each vehicle type (police, medical, fire, army) on the map and in the
    /// lists.
    /// </summary>
    public class UnitsColors : Singleton<UnitsColors>
    {
        public Color police = new Color(0.2f, 0.4f, 1f);
        public Color medical = new Color(1f, 1f, 1f);
        public Color fire = new Color(1f, 0.2f, 0.1f);
        public Color army = new Color(0.3f, 0.6f, 0.2f);
        public Color other = new Color(0.6f, 0.6f, 0.6f);

        public Color getColor(string type)
        {
            switch (type)
            {
                case "police":
                    return police;
                case "medical":
                    return medical;
                case "fire":
                    return fire;
                case "army":
                    return army;
                default:
                    return other;
            }
        }
    }
}
