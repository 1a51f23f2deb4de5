namespace Call911.GameLogic
{
    using Call911.Managers;
    using UnityEngine;

    /// <summary>
    /// Who a person is and how they look. A team member gets a random name and a face of their sex.
    /// A person on a scene keeps the name its call gives it; without one it is drawn from the people
    /// database (RandomPersonDatabase, no one twice; the level keeps the faces used), and once the
    /// database is used up it stays unidentified.
    /// </summary>
    public class PersonDetails
    {
        private static readonly string[] menNames = { "James", "Robert", "Michael", "David", "Daniel", "Kai", "Mark", "Steven", "Paul", "Eric" };
        private static readonly string[] womenNames = { "Mary", "Linda", "Susan", "Karen", "Lisa", "Leilani", "Emily", "Anna", "Grace", "Helen" };
        private static readonly string[] surnames = { "Smith", "Johnson", "Kahale", "Brown", "Nakamura", "Garcia", "Miller", "Akana", "Davis", "Lee", "Wilson", "Keola" };

        public string name = string.Empty;
        public string sex = "M";
        public string type = "Adult";
        public int rank;
        public int hatNo;
        public string photo;

        public void randomTeammemberFace()
        {
            sex = Random.value < 0.5f ? "M" : "W";
            string[] names = sex == "W" ? womenNames : menNames;
            name = names[Random.Range(0, names.Length)] + " " + surnames[Random.Range(0, surnames.Length)];
            setFaceroot();
        }

        /// <summary>
        /// The face drawn for the person's type and sex, e.g. Faces/Old_W.
        /// </summary>
        public void setFaceroot()
        {
            photo = "Faces/" + type + "_" + sex;
        }

        /// <summary>
        /// Keeps a name the call gave and rolls the rest; a person without a name is drawn from
        /// the people database, with their own photo.
        /// </summary>
        public void randomizeRest()
        {
            sex = Random.value < 0.5f ? "M" : "W";
            setFaceroot();
            if (!string.IsNullOrEmpty(name))
            {
                return;
            }
            RandomPersonDatabase.Load();
            RandomPerson person = RandomPersonDatabase.instance.getRandomPerson();
            if (person == null)
            {
                name = sex == "W" ? "Jane Doe" : "John Doe";
                return;
            }
            name = person.name + " " + person.surename;
            sex = person.sex;
            photo = "Photos/" + person.photoName;
            GameManager.instance.levelData.generatedFaces.Add(person.photoName);
        }
    }
}
