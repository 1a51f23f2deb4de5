namespace Call911.GameLogic
{
    /// <summary>
    /// A point of interest of the city map (a station, a hospital, a park…); wayidx is the index of
    /// the way it lies on in CityData.ways.
    /// </summary>
    public class MapPoint
    {
        public string name;
        public int wayidx;
        public double lat;
        public double lon;
    }
}
