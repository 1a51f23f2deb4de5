/*
 * Reads one city's header from an XML subtree. The node element gives the id, and each tag
 * element's k/v pair is stored in tags. The country, population, region and is_in values are also
 * copied into fields. Reading goes on until the reader reaches its end, so the reader passed in
 * sets how far parsing goes.
 */
using System.Xml;
using Assets.Scripts.General;

    public class CityHeaderData
    {
        public string Country;
        public int population;
        public string id;
        public string region;
        public NiceDictionary<string, string> tags = new NiceDictionary<string, string>();
        public string name;
        public string is_in;

        internal int roadLevel;
        public string message;
        public string country;

        internal void parseFromSubtree(XmlReader inner)
        {
            while (inner.Read())
            {
                // Text and whitespace nodes have an empty Name and are skipped.
                if (inner.Name != string.Empty)
                {
                    if (inner.Name == "node")
                    {
                        id = inner.GetAttribute("id");
                    }
                    if (inner.Name == "tag")
                    {
                        string key = inner.GetAttribute("k");

                        if (key == "country")
                        {
                            Country = inner.GetAttribute("v");
                        }
                        else if (key == "population")
                        {
                            try
                            {
                                // Keeps only the digits before converting, so "12,345" becomes
                                // 12345. If there are no digits, or the value is too large for an
                                // int, the conversion throws and the catch leaves population
                                // unchanged.
                                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                                foreach (char c in inner.GetAttribute("v").ToCharArray())
                                {
                                    if (char.IsDigit(c))
                                    {
                                        sb.Append(c);
                                    }
                                }
                                population = System.Convert.ToInt32(sb.ToString());
                            }
                            catch (System.Exception)
                            {

                            }
                        }
                        else if (key == "region")
                        {
                            region = inner.GetAttribute("v");
                        }
                        else if (key == "is_in")
                        {
                            is_in = inner.GetAttribute("v");
                        }
                        // Every tag, including those copied into fields above, is also stored
                        // under its raw key.
                        tags.Add(inner.GetAttribute("k"), inner.GetAttribute("v"));
                    }
                }
            }
        }
    }
