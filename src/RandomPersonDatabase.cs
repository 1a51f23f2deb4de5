/*
 * Holds the pool of people loaded from the PeopleDatabase XML resource into a static instance and
 * hands them out at random without repeats. Load runs only once, then drops people whose photo is
 * already listed among the level's generated faces.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Call911.Managers;

[Serializable]
public class RandomPersonDatabase
{
    [XmlIgnore]
    public static RandomPersonDatabase instance;

    public List<RandomPerson> randomizablePeople;

    public RandomPersonDatabase()
    {
        this.randomizablePeople = new List<RandomPerson>();
    }

    /// <summary>
    /// Loads the static instance if needed; if loading fails it writes an empty database file under
    /// Application.dataPath and loads again. It then draws from this object's own list and removes
    /// the person drawn, so the list shrinks and returns null once empty.
    /// </summary>
    public RandomPerson getRandomPerson()
    {
        if (instance == null || instance.randomizablePeople == null)
        {
            Load();
        }
        if (instance == null || instance.randomizablePeople == null)
        {
            RandomPersonDatabase rpdb = new RandomPersonDatabase();
            rpdb.Save(Application.dataPath + "/Resources/PeopleDatabase.xml");
            Load();
        }

        if (this.randomizablePeople.Count == 0)
            return null;

        RandomPerson rp = this.randomizablePeople[UnityEngine.Random.Range(0, this.randomizablePeople.Count)];
        this.randomizablePeople.Remove(rp);

        return rp;
    }

    public static void Load()
    {
        // Loading happens only while no instance exists; later calls keep the current pool.
        if (instance != null) return;
        var serializer = new XmlSerializer(typeof(RandomPersonDatabase));
        TextAsset txt = Resources.Load("PeopleDatabase") as TextAsset;
        if (!txt)
        {
            Debug.LogError("no PeopleDatabase??");
            return;
        }
        var stream = new StringReader(txt.text);
        var result = serializer.Deserialize(stream) as RandomPersonDatabase;
        RandomPersonDatabase.instance = result;
        stream.Close();

        foreach (string face in GameManager.instance.levelData.generatedFaces)
        {
            result.randomizablePeople.RemoveAll(item => item.photoName == face);
        }
    }

    public void Save(string path)
    {
        var serializer = new XmlSerializer(typeof(RandomPersonDatabase));
        // FileMode.Create overwrites any existing file at path.
        var stream = new FileStream(path, FileMode.Create);
        serializer.Serialize(stream, this);
        stream.Close();
    }

}
