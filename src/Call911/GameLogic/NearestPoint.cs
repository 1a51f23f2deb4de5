namespace Call911.GameLogic
{
    using Call911.Managers;
    using UnityEngine;

    /// <summary>
    /// The point of interest of a category nearest to a place; the place is given as VectToLatLon
    /// gives it (x the longitude, y the latitude).
    /// </summary>
    public class NearestPoint
    {
        public double lat;
        public double lon;

        public NearestPoint(Vector2 lonLat, string category)
        {
            CityData city = GameManager.instance.cityData;
            double best = double.MaxValue;
            foreach (MapPoint point in city.POIs[category])
            {
                double dx = (point.lon - lonLat.x) * city.lonFactor;
                double dy = (point.lat - lonLat.y) * city.latFactor;
                if (dx * dx + dy * dy < best)
                {
                    best = dx * dx + dy * dy;
                    lat = point.lat;
                    lon = point.lon;
                }
            }
        }
    }
}
