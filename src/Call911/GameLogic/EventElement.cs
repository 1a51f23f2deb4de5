namespace Call911.GameLogic
{
    using System.Collections.Generic;
    using System.Globalization;
    using Call911.Managers;

    /// <summary>
    /// One thing on a report's scene that crews work on: a person, a fire, a timer, a search. It
    /// counts as done once isResolved says so; until then elements that name it in blockedByID
    /// wait.
    /// </summary>
    public class EventElement
    {
        public string id;
        public EventScene scene;
        public bool isActive = true;
        public string text;
        public string typeName;
        public string iconName;
        public float timeToResolve = 30;
        public string elementProperties = string.Empty;
        public string actionOnEnd;
        public string blockedByID;
        public string addToAAR;
        public List<TeamMember> resolvers = new List<TeamMember>();
        public OnSiteElementUI iconObject;

        /// <summary>
        /// The picture drawn over the element's icon in the on-site window.
        /// </summary>
        public string overlay;

        public virtual void iterate(float virtualTime)
        {
        }

        public virtual string getName()
        {
            return string.IsNullOrEmpty(text) ? typeName : text;
        }

        public virtual string getCode()
        {
            return "DEFAULT";
        }

        /// <summary>
        /// Work done by one member for one frame; true once this member finished the element.
        /// </summary>
        public virtual bool resolve(MemberBehavior resolver)
        {
            timeToResolve -= resolver.getEfficiencyFor(this) * GameManager.instance.getGameTimeDelta();
            return isResolved();
        }

        public virtual bool isResolved()
        {
            return timeToResolve <= 0;
        }

        public virtual void startResolveBy(TeamMember member)
        {
            if (!resolvers.Contains(member))
            {
                resolvers.Add(member);
            }
        }

        public void stopResolveBy(TeamMember member)
        {
            resolvers.Remove(member);
        }

        /// <summary>
        /// The active, unresolved element this one waits for, or null.
        /// </summary>
        public EventElement getBlockingElement()
        {
            if (string.IsNullOrEmpty(blockedByID))
            {
                return null;
            }
            EventElement blocker = scene.getElement(blockedByID.ToLower());
            if (blocker != null && blocker.isActive && !blocker.isResolved())
            {
                return blocker;
            }
            return null;
        }

        /// <summary>
        /// Runs the scene actions written in actionOnEnd and adds the AAR entry named by addToAAR.
        /// A search's "reveal" is not one of them: SearchElement reveals its report itself.
        /// </summary>
        public virtual void executeActionsOnEnd()
        {
            if (actionOnEnd != "reveal")
            {
                OnEndParser.executeSceneActions(actionOnEnd, scene, this);
            }
            scene.reportInstance.addReportEntryByID(addToAAR);
        }

        public virtual void addReportEntry()
        {
        }

        /// <summary>
        /// Sets the overlay picture; animated ones pulse in the game, which nothing here draws.
        /// </summary>
        public void setIconOverlay(string name, bool animated = false)
        {
            overlay = name;
        }

        /// <summary>
        /// Parameters separated by ';', as the call files and scene actions write them.
        /// </summary>
        public void setParameters(string parameters)
        {
            foreach (string parameter in parameters.Split(';'))
            {
                if (parameter.Trim() != string.Empty)
                {
                    setParameter(parameter);
                }
            }
        }

        /// <summary>
        /// One "name=value" parameter, or a bare name. Names are read in lower case; a name that no
        /// element kind knows is left alone (toSearch is read by ReportsGenerator).
        /// </summary>
        public virtual void setParameter(string parameter)
        {
            string[] pair = parameter.Trim().ToLower().Split('=');
            string value = pair.Length > 1 ? pair[1] : string.Empty;
            switch (pair[0])
            {
                case "active":
                    isActive = value != "false";
                    break;
                case "time":
                    timeToResolve = number(value);
                    if (this is EventTimer)
                    {
                        (this as EventTimer).timeLeft = timeToResolve;
                    }
                    break;
                case "work":
                    (this as FireJob).work = number(value);
                    break;
                case "workchange":
                    (this as FireJob).workChange = number(value);
                    break;
                case "hp":
                    (this as EventPerson).setHealthPoints(number(value));
                    break;
                case "hpchange":
                    (this as Injuried).hpChange = number(value);
                    break;
                case "weapon":
                    (this as EventPerson).setWeapon(value);
                    break;
                case "type":
                    (this as EventPerson).appearance.type = value;
                    break;
            }
        }

        protected static float number(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
