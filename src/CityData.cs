using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Call911.GameLogic;
using UnityEngine;

/// <summary>
/// The city map of the chosen city (Maps/&lt;Preferences.cityID&gt;.xml under persistentDataPath):
/// its header, bounds, road nodes and named ways, and its points of interest by category. The map
/// lies on the plane at 10 world units per kilometre from its south-west corner (xmin, ymin);
/// lonFactor and latFactor turn degrees into world units.
/// </summary>
public class CityData : MonoBehaviour
{
    private const double unitsPerDegreeLat = 10 * 111.32;

    public double xmin;
    public double xmax;
    public float ymin;
    public double ymax;
    public double lonFactor;
    public double latFactor;
    public WayNode[] wayNodes;
    public List<Way> ways = new List<Way>();
    public Dictionary<string, List<MapPoint>> POIs = new Dictionary<string, List<MapPoint>>();

    private CityHeaderData header;

    /// <summary>
    /// Reads the map file: a "city" element (a node and k/v tags, as CityHeaderData reads them),
    /// "bounds" (minlat, minlon, maxlat, maxlon), "nodes" (node: id, lat, lon), "ways" (way: name,
    /// with nd ref children linking consecutive nodes both ways) and "pois" (poi: k the category,
    /// name, lat, lon, way).
    /// </summary>
    public void LoadMapOpt()
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Application.persistentDataPath + "/Maps/" + Preferences.cityID + ".xml");
        XmlElement root = xml.DocumentElement;

        header = new CityHeaderData();
        header.parseFromSubtree(new XmlNodeReader(root.SelectSingleNode("city")));

        XmlElement bounds = (XmlElement)root.SelectSingleNode("bounds");
        xmin = number(bounds, "minlon");
        xmax = number(bounds, "maxlon");
        ymin = (float)number(bounds, "minlat");
        ymax = number(bounds, "maxlat");
        latFactor = unitsPerDegreeLat;
        lonFactor = unitsPerDegreeLat * Math.Cos((ymin + ymax) / 2 * Math.PI / 180);

        XmlNodeList nodes = root.SelectNodes("nodes/node");
        wayNodes = new WayNode[nodes.Count];
        foreach (XmlElement node in nodes)
        {
            WayNode wn = new WayNode();
            wn.id = int.Parse(node.GetAttribute("id"));
            wn.lat = (float)number(node, "lat");
            wn.lon = number(node, "lon");
            wayNodes[wn.id] = wn;
        }

        ways = new List<Way>();
        foreach (XmlElement element in root.SelectNodes("ways/way"))
        {
            Way way = new Way();
            way.name = element.GetAttribute("name");
            foreach (XmlElement nd in element.SelectNodes("nd"))
            {
                WayNode wn = wayNodes[int.Parse(nd.GetAttribute("ref"))];
                if (way.nodes.Count > 0)
                {
                    link(way.nodes[way.nodes.Count - 1], wn);
                }
                way.nodes.Add(wn);
            }
            ways.Add(way);
        }

        POIs = new Dictionary<string, List<MapPoint>>();
        foreach (XmlElement element in root.SelectNodes("pois/poi"))
        {
            MapPoint point = new MapPoint();
            point.name = element.GetAttribute("name");
            point.lat = number(element, "lat");
            point.lon = number(element, "lon");
            point.wayidx = int.Parse(element.GetAttribute("way"));
            string category = element.GetAttribute("k");
            if (!POIs.ContainsKey(category))
            {
                POIs.Add(category, new List<MapPoint>());
            }
            POIs[category].Add(point);
        }
        Debug.Log("Map " + Preferences.cityID + " loaded: " + wayNodes.Length + " road nodes, " + ways.Count + " ways, " + POIs.Count + " kinds of places");
    }

    /// <summary>
    /// 1 for a town under 50 000 people, then 2, 3 and 4 below 150 000, 500 000 and 1 000 000, and
    /// 5 for larger cities.
    /// </summary>
    public int getCityLevel()
    {
        int[] borders = { 50000, 150000, 500000, 1000000 };
        int level = 1;
        foreach (int border in borders)
        {
            if (header.population >= border)
            {
                level++;
            }
        }
        return level;
    }

    /// <summary>
    /// The name of the way with the road node nearest to the point.
    /// </summary>
    public string getWayNameFor(double lat, double lon)
    {
        string name = null;
        double best = double.MaxValue;
        foreach (Way way in ways)
        {
            foreach (WayNode wn in way.nodes)
            {
                double dx = (wn.lon - lon) * lonFactor;
                double dy = (wn.lat - lat) * latFactor;
                if (dx * dx + dy * dy < best)
                {
                    best = dx * dx + dy * dy;
                    name = way.name;
                }
            }
        }
        return name;
    }

    private void link(WayNode a, WayNode b)
    {
        double dx = (a.lon - b.lon) * lonFactor;
        double dy = (a.lat - b.lat) * latFactor;
        uint cost = (uint)(Math.Sqrt(dx * dx + dy * dy) * 1000);
        a.neighbours.Add(new WayNeighbour { to = b, cost = cost });
        b.neighbours.Add(new WayNeighbour { to = a, cost = cost });
    }

    private static double number(XmlElement element, string attribute)
    {
        return double.Parse(element.GetAttribute(attribute), CultureInfo.InvariantCulture);
    }
}
