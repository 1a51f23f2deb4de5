/*
 * Supplies a duty shift's calls and builds them from conversation XML. loadConversationsList fills
 * the conversations list for the current duty day: each matching ConversationSpec goes to its
 * order slot, and empty slots get random generable ids. checkConversation counts timeToNextCall
 * down by game time, then takes the next entry through getConversation, which switches to fresh
 * random ids once the list is spent. loadConversationByID finds an id through tryToLoadConv in
 * custom, workshop, bundled and DLC sources, caching parsed elements in allConversationsXML.
 * loadConversationNew turns one element into a Conversation, and formatRawXml and parseAndSave
 * split a raw export into per-call folders.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Call911.Managers;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using UnityEngine;
using Assets.Scripts.General;
using Call911.General;
using Assets.Scripts.Utils;
using System.Text.RegularExpressions;

namespace Call911.GameLogic {
	[System.Serializable]
	public class ScenarioConversations
	{
		/// <summary>
		/// Every regular generable id, fetched from GameContent on the first
		/// getGenerableConversations call and kept afterwards.
		/// </summary>
		[XmlIgnore]
		public List<string> loadedGenerableConversations;
		/// <summary>
		/// Working pool of one-time ids, built once by getGenerableOnceToGo; getNewGenerableCallID
		/// removes each id it draws from here.
		/// </summary>
		[XmlIgnore]
		private List<string> generableOnceReal;
		[XmlIgnore]
		public List<Conversation> conversations = new List<Conversation>();
		/// <summary>
		/// Parsed conversation elements keyed by lowercased id; tryToLoadConv skips any id already
		/// present unless forced.
		/// </summary>
		[XmlIgnore]
		public NiceDictionary<string, XmlElement> allConversationsXML = new NiceDictionary<string, XmlElement>();
	    /// <summary>
	    /// Folder, or "dlc", each id was read from; loadConversationNew passes it on as the
	    /// conversation's loadedFromPath.
	    /// </summary>
	    [XmlIgnore]
	    public NiceDictionary<string, string> allConversationsPaths = new NiceDictionary<string, string>();
        /// <summary>
        /// Scheduled calls; loadConversationsList uses only entries whose dutyDay equals the
        /// current dutiesDone.
        /// </summary>
        public List<ConversationSpec> conversationsSpec = new List<ConversationSpec>();
        public List<string> generableConversations = new List<string>();
        /// <summary>
        /// When useHardcodedCalls is false this same list object becomes the one-time pool, so
        /// drawn ids are removed from it directly.
        /// </summary>
        public List<string> generableOnce = new List<string>();
        /// <summary>
        /// Game-time countdown to the next call; checkConversation lowers it each tick and re-arms
        /// it from getTimeToNextCall.
        /// </summary>
        [XmlIgnore]
		public float timeToNextCall = 5f;
		/// <summary>
		/// Index of the last list entry handed out; -1 means none yet, and loadConversationsList
		/// resets it.
		/// </summary>
		[XmlIgnore]
		public int lastCallIDx = -1;
		/// <summary>
		/// Last randomly drawn id; the next regular draw tries to avoid it.
		/// </summary>
		public string lastGenerated = string.Empty;
		/// <summary>
		/// Ids removed from the hardcoded one-time pool and refused by getUngeneratedID.
		/// </summary>
		public List<string> generatedOnceCalls = new List<string>();
		/// <summary>
		/// Chooses GameContent's one-time list, minus generatedOnceCalls, over the serialized
		/// generableOnce.
		/// </summary>
		public bool useHardcodedCalls = false;
	    public ScenarioConversations()
	    {
	    }

		public List<string> getGenerableConversations()
		{
			if (loadedGenerableConversations == null)
			{
				loadedGenerableConversations = GameContent.instance.getAllGenerableConversations();
			}
			return loadedGenerableConversations;
		}

	    /// <summary>
	    /// The first call comes after half a normal random interval, or at once when a test
	    /// conversation is set.
	    /// </summary>
	    public void prepare()
	    {
	        if (Preferences.testConversation != string.Empty)
	        {
	            timeToNextCall = 0;
	        }
	        else
	        {
	            timeToNextCall = getTimeToNextCall() / 2;
	        }
        }
		/// <summary>
		/// Nothing happens while a conversation is rolling, so the countdown pauses during a call.
		/// </summary>
		public void checkConversation()
		{
			if (GameManager.instance.isRollingConversation() == false)
			{
				if (timeToNextCall <= 0)
				{
					// The timer is re-armed before fetching, so a null result from getConversation
					// still waits a full interval.
					timeToNextCall = getTimeToNextCall();
					if (Preferences.testConversation != string.Empty)
					{
						// With a test conversation only that call is queued, and this long wait
						// keeps another from following soon.
						timeToNextCall = 1000;
					}
					Conversation conv = getConversation();
					if( conv != null )
					{
						// The dialog element keyed "1" picks the path: an operator line sends the
						// call to the new-call button, anything else starts it as answered.
						if (conv.lce["1"].isOperator)
						{
							GameManager.instance.newCallButton.newCall(conv);
						}
						else
						{
							GameManager.instance.newCallAnswered(conv);
						}
					}
				}
				else
				{
					timeToNextCall -= GameManager.instance.getGameTimeDelta();
				}
			}
		}

		/// <summary>
		/// Random float between the level's callTimesMin and callTimesMax.
		/// </summary>
		public static float getTimeToNextCall()
		{
			return UnityEngine.Random.Range(GameManager.instance.levelData.callTimesMin, GameManager.instance.levelData.callTimesMax);
		}

		/// <summary>
		/// Hands out list entries in order; once lastCallIDx reaches the last index, every later
		/// request draws a new random id instead. Example: with 11 entries, calls 1 to 11 come from
		/// the list and call 12 onward are generated.
		/// </summary>
		public Conversation getConversation()
		{
			if (lastCallIDx >= conversations.Count - 1)
			{
				// In career modes other than daily routine no calls are generated, so the shift
				// ends with the prepared list.
				if (LevelData.isCareer && LevelData.careerMode!=CareerModes.DAILYROUTINE) //respect for CAreer Descision
				{
					return null;
				}
				
				// Generated conversations are loaded directly, not appended, so lastCallIDx stays
				// at the end and each later call is generated too.
				string id = getNewGenerableCallID();
				if (!Preferences.searchTutorialCompleted && GameContent.instance.getSearchConvIds().Contains(id))
				{
					return null;
				}
				
				return loadConversationByID(id);
			}
			else
			{
				// The index advances before the tutorial check, so a blocked search call is
				// skipped for good rather than retried.
				lastCallIDx++;
				Conversation loaded = conversations[lastCallIDx];
				if (loaded != null && !Preferences.searchTutorialCompleted && GameContent.instance.getSearchConvIds().Contains(loaded.id))
				{
					//Trying to load a seartch conversation, but tutorial is not completed
					return null;
				}
				return conversations[lastCallIDx];
			}
		}

		/// <summary>
		/// Built on first use and cached; later calls return the same list, so removals persist for
		/// the rest of the session.
		/// </summary>
		private List<string> getGenerableOnceToGo()
		{
			if (generableOnceReal != null)
			{
				return generableOnceReal;
			}
			if (useHardcodedCalls)
			{
				generableOnceReal = GameContent.instance.getAllGenerableOnceConversations();
				foreach (string cid in generatedOnceCalls)
				{
					generableOnceReal.RemoveAll((item) => { return item == cid; });
				}
				return generableOnceReal;
			}
			else
			{
				generableOnceReal = generableOnce;
				return generableOnceReal;
			}
		}

		/// <summary>
		/// Picks a one-time or a regular id, weighted by pool sizes. Returns null when the regular
		/// pool is empty, even if one-time ids remain.
		/// </summary>
		private string getNewGenerableCallID()
		{
			if (getGenerableConversations().Count == 0)
			{
				UnityEngine.Debug.LogError("NO GENERABLE CONVERSATIONS!");
				return null;
			}
			int tries = 0;
			
			// One index over both pools combined. Example: 8 regular and 2 one-time ids give 0 to
			// 9 (upper bound exclusive); 8 or 9, a 20% chance, selects the one-time pool.
			int idx = UnityEngine.Random.Range(0, getGenerableConversations().Count + getGenerableOnceToGo().Count);
			if (idx >= getGenerableConversations().Count)
			{
				// A second uniform draw within the one-time pool; the id is then removed so it is
				// never drawn again.
				idx = UnityEngine.Random.Range(0, getGenerableOnceToGo().Count);
				lastGenerated = getGenerableOnceToGo()[idx];
				getGenerableOnceToGo().RemoveAt(idx);
			}
			else
			{
				// Redraws up to 10 times while the id equals lastGenerated or shares its type
				// prefix with a conversation already in the list; after the tenth try the last
				// draw is kept anyway.
				do
				{
					tries++;
					idx = UnityEngine.Random.Range(0, getGenerableConversations().Count);
				} while (tries < 10 && (getGenerableConversations()[idx] == lastGenerated || (conversations.Find((item) => { 
					return 
				        item != null && areSameGenTypes(item.id, getGenerableConversations()[idx]);
				}) != null)));
                lastGenerated = getGenerableConversations()[idx];
            }
			
			return lastGenerated;
		}

        /// <summary>
        /// Logs the ids joined by spaces as one error entry.
        /// </summary>
        void listAll(List<string> list)
        {
	        string log = string.Empty;
	        foreach (string s in list)
	        {
		        log += (s + " ");
	        }
	        UnityEngine.Debug.LogError (log);
        }

		/// <summary>
		/// Two ids share a type when their first five characters match; ids shorter than five never
		/// match. Example: "abcde1" and "abcde2" match.
		/// </summary>
		bool areSameGenTypes(string id1, string id2)
		{
			if (id1.Length < 5 || id2.Length < 5)
			{
				return false;
			}
			return id1.Substring(0, 5).Equals(id2.Substring(0, 5));

		}

        /// <summary>
        /// Coroutine run at load; finishes only after loadConversationsList, which it starts on the
        /// caller so yields spread across frames.
        /// </summary>
        public IEnumerator loadConversationsNew(ManagmentManager caller)
        {
	        float tdebug = Time.realtimeSinceStartup;
            XmlDocument doc = new XmlDocument();
            UnityEngine.Debug.Log("Loading report conversations... \n ");

            // In the editor the bundled Resources text is reformatted, saved back to Resources and
            // split into StreamingAssets/Calls folders before loading.
            if (Application.isEditor)
            {
                TextAsset txt = Resources.Load<TextAsset>("rawConversations");
                if (txt != null && txt.text != string.Empty)
                {
                    string form = formatRawXml(txt.text, true);
                    parseAndSave(form, "Calls");
                    doc.LoadXml(form);
                }
                else
                {
                    UnityEngine.Debug.LogError("NO rawConversations.xml !?!? ");
                }
            }

			loadLocal();

            yield return caller.StartCoroutine(loadConversationsList());
            UnityEngine.Debug.LogWarning("conv loading time : " + (Time.realtimeSinceStartup - tdebug));
            
		}

		/// <summary>
		/// Picks up a user-dropped rawConversations.xml in persistentDataPath and splits it into
		/// CustomCalls folders; any exception is logged, not thrown.
		/// </summary>
		public void loadLocal()
		{
			try
			{
				if (File.Exists(Application.persistentDataPath + "/rawConversations.xml") )
				{
					string xmlText = File.ReadAllText(Application.persistentDataPath + "/rawConversations.xml");
					// Files of 10 characters or fewer count as empty and are left alone.
					if (xmlText != null && xmlText.Length > 10)
					{
						UnityEngine.Debug.LogWarning("Reading additional conversations");
						string xmlFormatted = formatRawXml(xmlText, false);

						// A formatted copy is kept in regenConv.xml.
						File.WriteAllText(Application.persistentDataPath + "/regenConv.xml", xmlFormatted);

						parseAndSave(xmlFormatted, "CustomCalls");

						// The file is emptied after import so the same content is not imported on
						// the next start.
						File.Delete(Application.persistentDataPath + "/rawConversations.xml");
						File.Create(Application.persistentDataPath + "/rawConversations.xml").Dispose();
					}
				}
				else
				{										
					File.Create(Application.persistentDataPath + "/rawConversations.xml").Dispose();
					UnityEngine.Debug.LogWarning("RawConversations created at " + Application.persistentDataPath + "/rawConversations.xml");
				}
			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.LogError("error while loading local conv: " + e);
			}
		}

		/// <summary>
		/// Expects the root's first child to be the conversations wrapper that formatRawXml and
		/// parseAndSave produce; a later element with the same lowercased id overwrites an earlier
		/// one.
		/// </summary>
		public void loadAllFromXML(XmlDocument doc)
		{
			XmlElement root = doc.DocumentElement;
			XmlNode conversations = root.FirstChild;

			foreach (XmlElement child in conversations.ChildNodes)
			{
				string convId = child.GetAttribute("id").ToLower();
				allConversationsXML[convId] = child;
			}
            
		}

		/// <summary>
		/// Writes localization lines for one document: "call.&lt;id&gt;.title" from each
		/// conversation's texten attribute, then "call.&lt;id&gt;.&lt;section&gt;.&lt;pid&gt;" for
		/// each element two levels below. Errors are logged.
		/// </summary>
		public static void generateLocKeys(XmlDocument doc, string topath, bool append = false)
		{
			XmlElement root = doc.DocumentElement;
			XmlNode conversations = root.FirstChild;
			try
			{
				FileMode mode = FileMode.Create;
				if (append)
				{
					mode = FileMode.Append;
				}
				using FileStream stream = new FileStream(topath, mode, FileAccess.Write);
				using StreamWriter writer = new StreamWriter(stream);
				// Braces are written only for a new file; append mode adds bare entry lines, so
				// several calls can share one file.
				if (!append)
				{
					writer.WriteLine("{");
				}

				bool plainText = false;

				string texten = "texten";

				foreach (XmlElement child in conversations.ChildNodes)
				{
					string id = child.GetAttribute("id");
					string title = child.GetAttribute(texten);
					string toWrite = "  \"call." + id + ".title\": \"" + title + "\",";
					if (plainText)
					{
						toWrite = "call." + id + ".title\t" + title + "";
					}
					writer.WriteLine(toWrite);
					foreach (XmlElement section in child.ChildNodes)
					{
						string eltype = section.Name;
						foreach (XmlElement prop in section.ChildNodes)
						{
							string pid = prop.GetAttribute("id");
							string ptext = prop.GetAttribute(texten);
							// Example: conversation "c1", section "dialog", element "3" gives the
							// key call.c1.dialog.3.
							toWrite = "  \"call." + id + "." + eltype + "." + pid + "\": \"" + ptext + "\",";
							if (plainText)
							{
								toWrite = "call." + id + "." + eltype + "." + pid + "\t" + ptext + "";
							}
							writer.WriteLine(toWrite);
						}
					}
				}

				if (!append)
				{
					writer.WriteLine("}");
				}
				writer.Close();
				stream.Close();
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
		}

		/// <summary>
		/// Rebuilds the call list for the current duty day, yielding after each load to spread the
		/// work over frames.
		/// </summary>
		public IEnumerator loadConversationsList()
		{
			float tdebug = Time.realtimeSinceStartup;
			lastCallIDx = -1;
			conversations.Clear();
			if (Preferences.testConversation != string.Empty)
			{
				conversations.Add(loadConversationByID(Preferences.testConversation));
				UnityEngine.Debug.Log("Loaded test conversation: " + Preferences.testConversation);
				yield break;
			}
			// Outside career mode the list has at least 11 slots (indices 0 to 10).
			int maxIdx = 10;
			if (LevelData.isCareer && LevelData.careerMode!=CareerModes.DAILYROUTINE)
			{
				// In career modes other than daily routine the list is only as long as the highest
				// spec order that day; with no specs it stays empty.
				maxIdx = -1;
			}
			foreach (ConversationSpec spec in conversationsSpec)
			{
				if (spec.order > maxIdx && spec.dutyDay == GameManager.instance.levelData.globalStatistics.dutiesDone)
				{
					maxIdx = spec.order;
				}
			}
			// Example: specs for today at orders 3 and 14 make maxIdx 14, so 15 slots: slots 3 and
			// 14 from specs, the other 13 random. Every spec order fits, since maxIdx is at least
			// each one.
			while (conversations.Count <= maxIdx)
			{
				conversations.Add(null);
			}
			foreach (ConversationSpec spec in conversationsSpec)
			{
				if (spec.dutyDay == GameManager.instance.levelData.globalStatistics.dutiesDone)
				{
					conversations[spec.order] = loadConversationByID(spec.callID, spec.deactivatedIds);
					yield return null;
				}
			}
			// Any slot still null, whether unscheduled or a spec that failed to load, gets a
			// random id not already in the list.
			for (int idx = 0; idx < conversations.Count; idx++)
			{
				if (conversations[idx] == null)
				{
					string id = getUngeneratedID();
					conversations[idx] = loadConversationByID(id);
					yield return null;
				}
			}
			// A null entry stops this log listing early; the exception is caught and logged.
			try
			{
				foreach (Conversation c in conversations)
				{
					UnityEngine.Debug.LogWarning("calls list: " + c.id);
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
			UnityEngine.Debug.LogWarning("Loading conversations list t: " + (Time.realtimeSinceStartup - tdebug));
		}

		/// <summary>
		/// Redraws until the id is neither in the list nor in generatedOnceCalls.
		/// </summary>
		private string getUngeneratedID()
		{
			bool found = false;
			string id = string.Empty;
			while(!found)
			{
				id = getNewGenerableCallID();
                if (conversations.Find((Conversation x) => { return x!=null && x.id == id; }) == null && !generatedOnceCalls.Contains(id))
				{
					found = true;
				}
				else
				{
					UnityEngine.Debug.LogWarning("call " + id + " already generated!!! Randomizing again!");
				}
			}
			
			return id;
		}

		/// <summary>
		/// Builds a Conversation from one XML element, with a ReportInstance and EventScene linked
		/// to it and to each other. deactivatedIDs elements start marked as clicked.
		/// </summary>
		public Conversation loadConversationNew(XmlElement conversationXML, List<string> deactivatedIDs = null)
		{
			EventScene scene = new EventScene();
			XmlNode context = conversationXML.SelectSingleNode("scene");
			int unknownNo = 1;

			string conversID = conversationXML.GetAttribute("id");
			conversID = conversID.ToLower();
			XmlNode dialog = conversationXML.SelectSingleNode("dialog");
			// The Conversation is sized to the dialog's child count plus 2.
			Conversation conversation = new Conversation(conversationXML.GetAttribute("id"), dialog.ChildNodes.Count + 2);

			// The lookup uses the lowercased id, matching the key tryToLoadConv stores when ids
			// arrive lowercase.
			conversation.loadedFromPath = allConversationsPaths[conversID];

			conversation.loadFrom(conversationXML);

			// Loads the audio clip named "c<id>_0" from the conversation's source folder.
			ResourcesLoader.getAudioClip("c" + conversation.id + "_0", conversation.loadedFromPath);
			if (deactivatedIDs!=null)
			{
				foreach (string s in deactivatedIDs)
				{
					UnityEngine.Debug.Log("deactivating " + s);
					conversation.getElementByID(s).wasClicked = true;
				}
			}
			

			ReportType reportType = new ReportType();
			// The report name is the conversation's own text in upper case, with a fixed
			// 180-second reaction time and the call icon.
			reportType.name = Conversation.getTextForElem(conversationXML, conversID).ToUpper();
			reportType.timeToReact = 180f;
			reportType.iconSprite = Resources.Load<Sprite>("Icons/Reports/call"); 
			conversation.reportInstance = new ReportInstance(reportType);
			scene.reportInstance = conversation.reportInstance;
			conversation.reportInstance.conversation = conversation;
			conversation.reportInstance.eventScene = scene;

			// The conversation's own elementProperties are parsed against the report.
			OnEndParser.parse(conversationXML.GetAttribute("elementProperties"), null, conversation.reportInstance);

			XmlNode aar = conversationXML.SelectSingleNode("aar");
			if (aar != null)
			{
				foreach (XmlElement childAAR in aar.ChildNodes)
				{
					AARElement e = new AARElement(childAAR.GetAttribute("id"), Conversation.getTextForElem(childAAR, conversID));
					conversation.reportInstance.AARspecials.Add(e.id, e);
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("No AARs " + conversation.id);
			}

			reportType.description = LocalizationEditor.LEManager.Get("call." + conversID + ".desc").ToUpper();
			string contextProperties = (context as XmlElement).GetAttribute("elementProperties");
			// Whitespace is stripped before splitting on ';'. Example: "poi = p1; setInCentre"
			// becomes "poi=p1" and "setInCentre".
			contextProperties = Regex.Replace(contextProperties, @"\s+", string.Empty);
			string[] properties = contextProperties.Split(';');
			for (int i = 0; i < properties.Length; i++)
			{

				if (properties[i].Contains("poi="))
				{
					
					reportType.poi = properties[i].Split('=')[1];
				}
				else if (properties[i] == "setInCentre")
				{
					conversation.reportInstance.inCentre = true;
				}
				else if (properties[i].Contains("searchArea="))
				{
					conversation.reportInstance.ofType.searchArea = Convert.ToInt32(properties[i].Split('=')[1]);
				}
				else if (properties[i].Contains("searchWork="))
				{
					conversation.reportInstance.ofType.searchWork = Convert.ToInt32(properties[i].Split('=')[1]);
				}
			}
			// Each child of scene becomes one scene element, its class picked by the tag name.
			foreach (XmlElement element in context.ChildNodes)
			{
				string id = element.GetAttribute("id");
				id = id.ToLower();
				// Elements without an id are named unknown1, unknown2 and so on within this
				// conversation.
				if (id == string.Empty)
				{
					id = "unknown" + unknownNo++;
					UnityEngine.Debug.LogWarning("unset element ID " + id);
				}
				string type = element.Name;
				EventElement elem = null;
				// Paired tags map to the same class, and FireJob's flag separates hidden from
				// visible fire. Unknown tags are logged and still become EventCriminal.
				if (type == "criminal" || type == "suspect") //Badguy
				{
					elem = new EventCriminal(scene);
				}
				else if (type == "injuried" || type == "injured") //Victim
				{
					elem = new Injuried(scene);
				}
				else if (type == "fire" || type == "firework") //Fire, but not visible
				{
					elem = new FireJob(scene, false);
				}
				else if (type == "tech" || type == "work") //Visible fire
				{
					elem = new FireJob(scene, true);
				}
				else if (type == "deco") //Visible non dmg fire
				{
					var f = new FireJob(scene, true);
					f.work = 0f;
					elem = f;
				}
				else if (type == "witness") //Witness
				{
					EventCriminal wit = new EventCriminal(scene);
					wit.typeName = LocalizationEditor.LEManager.Get("ee.witness");
					elem = wit;
				}
				else if (type == "passerby") //Passerby
				{
					EventCriminal ps = new EventCriminal(scene);
					ps.typeName = LocalizationEditor.LEManager.Get("ee.passerby");
					ps.timeToResolve = 0f;
					elem = ps;
				}
				else if (type == "dead") //Dead person
				{
					elem = new EventDead(scene, null);
				}
				else if (type == "timer") //Timer
				{
					elem = new EventTimer(scene);
				}
				else
				{
					UnityEngine.Debug.LogError("unknown type in XML: " + type);
					elem = new EventCriminal(scene);
				}

				string elementProperties = element.GetAttribute("elementProperties");
				elem.elementProperties = elementProperties;
				if (elementProperties != string.Empty)
				{
					elem.setParameters(elementProperties);
				}

				elem.blockedByID = element.GetAttribute("blockedBy");
				elem.addToAAR = element.GetAttribute("addToAAR");
				elem.text = Conversation.getTextForElem(element, conversID);
				elem.actionOnEnd = element.GetAttribute("actionOnEnd");

				// For people the element text becomes the appearance name and the rest is
				// randomized; any exception here is ignored.
				try
				{
					if (elem is EventPerson)
					{
						(elem as EventPerson).appearance.name = elem.text;
						(elem as EventPerson).appearance.randomizeRest();
					}
				}
				catch (Exception)
				{

				}
				// An element that scene.addElement rejects is logged and left out; loading goes
				// on.
				try
				{
					scene.addElement(id, elem);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogError("error adding element " + id + "\n" + e);
				}

			}

			return conversation;
		}

       


	    /// <summary>
	    /// Tries sources in order: custom folder, matching workshop file, bundled folder, DLC.
	    /// tryToLoadConv returns early for an id already cached, so the first source that parses
	    /// wins, and only the custom attempt honors forcereload.
	    /// </summary>
	    internal Conversation loadConversationByID(string id, List<string> deactivatedIDs = null, bool forcereload = false)
	    {

			UnityEngine.Debug.Log("Loading conversation id: " + id);
			float tloadstartstamp = Time.realtimeSinceStartup;
			string errcode = string.Empty;
	        tryToLoadConv(id, getConversationPath(id, "CustomCalls"), forcereload);
	        // Workshop files match when their lowercased name without extension equals id.
	        foreach (string s in Call911.General.Singleton<WorkShopTest>.instance.callFiles)
	        {
	            var path = Path.GetDirectoryName(s) + "/";
	            var filename = Path.GetFileNameWithoutExtension(s).ToLower();
	            if (filename == id)
	            {
	                errcode = tryToLoadConv(id, path);
	                break;
                }
	        }

	        tryToLoadConv(id, getConversationPath(id, "Calls"));
	        // When the DLC manager exists, errcode ends up as the DLC attempt's result; that
	        // attempt returns at once without error if an earlier source loaded the id.
	        if (Singleton<AssetDLCManager>.instance)
	        {
				errcode = tryToLoadConv(id, "dlc");
			}
			
	        UnityEngine.Debug.LogWarning("Error code - " + errcode);
	        // Only the workshop and DLC attempts set errcode; a custom or bundled read that throws
	        // is just logged, and an id found in no source gives null.
	        if (errcode == string.Empty && allConversationsXML.ContainsKey(id))
	        {
	            var conv = loadConversationNew(allConversationsXML[id], deactivatedIDs);
				UnityEngine.Debug.Log("Loading conversation id: " + id + " t: " + (Time.realtimeSinceStartup - tloadstartstamp));
				return conv;
	            
	        }
			return null;
	    }

	    /// <summary>
	    /// Reads &lt;path&gt;&lt;id&gt;.xml, or the DLC TextAsset named id when path is "dlc", and
	    /// caches every conversation in it. Returns empty for success, a cached id or a missing
	    /// file, and "ERROR" for any exception.
	    /// </summary>
	    internal string tryToLoadConv(string id, string path, bool force = false)
	    {
            try
            {
                // A cached id returns before the language file is read.
                if (allConversationsXML.ContainsKey(id) && !force)
                {
                    UnityEngine.Debug.Log("already loaded?");
                    return string.Empty;
                }
                //Xml
                string xmlText = string.Empty;
                // Folder paths must end in "/", as getConversationPath gives, since the id and
                // "lang/" are appended directly.
                if (path != "dlc")
                {
                    var filePath = path + id + ".xml";
                    if (!File.Exists(filePath))
                    {
                        UnityEngine.Debug.Log("no file at: " + filePath);
                        return string.Empty;
                    }
                    xmlText = File.ReadAllText(filePath);
                }
                else
                {
                    xmlText = Singleton<AssetDLCManager>.instance.LoadAsset<TextAsset>(id).text;
                }

                
                UnityEngine.Debug.LogWarning("Reading conv from: " + path);
                if (xmlText != null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(xmlText);

                    // Every conversation in the file is cached, not only id.
                    loadAllFromXML(doc);
                    // The path is stored under id as given, while loadAllFromXML lowercases its
                    // keys.
                    allConversationsPaths[id] = path;

                }
				//Lang. Always reload lang
                string langPath = path + "lang/" + LocalizationEditor.LEManager.CurrentLocSet + ".txt";
                // The language file for the current localization set is added whenever the XML is
                // read.
                if (File.Exists(langPath))
                {
                    LocalizationEditor.LEManager.addDictionary(langPath);
                    UnityEngine.Debug.LogWarning("Reading lang from: " + langPath);
                }
	            
	        }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("ERROR LOADING CONVERSATION " + id + ":\n" + e);
                return "ERROR";
            }

	        return string.Empty;
            
        }

	    /// <summary>
	    /// Example: id "abc" with dest "Calls" gives &lt;streamingAssetsPath&gt;/Calls/abc/.
	    /// </summary>
	    internal string getConversationPath(string id, string dest)
	    {
	        return Application.streamingAssetsPath + "/" + dest + "/" + id + "/";
        }

        /// <summary>
        /// Applies ordered text rewrites that turn a raw export into XML loadAllFromXML can read;
        /// with save set, the result also goes to Resources under Preferences.conversationsDB.
        /// </summary>
        public static string formatRawXml(string txt, bool save = true)
        {

            string res = txt;

            // Wraps the calls in a conversations element, which loadAllFromXML expects as the
            // root's first child.
            res = Regex.Replace(res, "<data>", "<data><conversations>");
            res = Regex.Replace(res, "</data>", "</conversations></data>");

            // "<_" marks a closing tag. Example: "<_scene />" becomes "</scene />", then
            // "</scene>" below.
            res = Regex.Replace(res, "<_", "</");
            // Drops attributes with empty values, such as a="".
            res = Regex.Replace(res, "[a-zA-Z0-9]*=\"\"", string.Empty);
            res = Regex.Replace(res, "XMLelement=\"[\\/A-z]*\"", string.Empty);
            res = Regex.Replace(res, "textauto=\"#VALUE!\"", string.Empty);
            // Self-closing openers are turned into plain openers. conversation and scene keep
            // their attributes; dialog and aar lose theirs, since ".*" lies outside the group.
            res = Regex.Replace(res, "<(conversation .*)\\/>", "<$1>");
            res = Regex.Replace(res, "<(dialog ).*\\/>", "<$1>");
            res = Regex.Replace(res, "<(scene .*)\\/>", "<$1>");
            res = Regex.Replace(res, "<(aar ).*\\/>", "<$1>");
            // Closing tags written self-closed, "</x />", become "</x>".
            res = Regex.Replace(res, "</([a-z]*)[ ]*\\/>", "</$1>");
            // Any run of spaces becomes one space.
            res = Regex.Replace(res, "[ ]{1,}", " ");
            res = Regex.Replace(res, "<_", "</");
            if (save)
            {
                File.WriteAllText(Application.dataPath + "/Resources/" + Preferences.conversationsDB + ".xml", res);
            }
            
            Debug.Log("Importing... finished? ");
            return res;
        }

        /// <summary>
        /// Splits a conversations document into one folder per id under
        /// directoryParent/destDirectory, each with sounds and lang subfolders, and returns the ids
        /// in document order.
        /// </summary>
        public static List<string> parseAndSave(string txt, string destDirectory, string directoryParent = null)
        {

            XmlReader reader = new XmlTextReader(new MemoryStream(Encoding.UTF8.GetBytes(txt ?? string.Empty))) { XmlResolver = null };

            if (directoryParent == null)
            {
                directoryParent = Application.dataPath + "/StreamingAssets/";
            }

            var ids = new List<string>();

            // A Calls run starts langRegen.txt empty, then appends every call's keys to it.
            if (destDirectory == "Calls")
            {
                File.Delete(Application.dataPath + "/langRegen.txt");
                using (File.Create(Application.dataPath + "/langRegen.txt"))
                {
	                
                }
            }

            while (reader.ReadToFollowing("conversation"))
            {
                XmlReader innerReader = reader.ReadSubtree();

                var id = reader.GetAttribute("id");


                var directoryName = directoryParent + destDirectory + "/" + id;
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                if (!Directory.Exists(directoryName + "/sounds"))
                {
                    Directory.CreateDirectory(directoryName + "/sounds");
                }
                if (!Directory.Exists(directoryName + "/lang"))
                {
                    Directory.CreateDirectory(directoryName + "/lang");
                }

                // Each call's file gets the same <data><conversations> wrapper, so tryToLoadConv
                // and loadAllFromXML read it like the full export.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<data><conversations>");
                while (innerReader.Read())
                {
                    sb.AppendLine(innerReader.ReadOuterXml());
                }

                sb.AppendLine("</conversations></data>");
                // Encoded carriage returns and line feeds from ReadOuterXml are written back as
                // raw characters.
                var resultXmlText = sb.ToString().Replace("&#xD;", "\r").Replace("&#xA;", "\n");
                File.WriteAllText(directoryName + "/" + id + ".xml", resultXmlText, Encoding.UTF8);

                var doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(resultXmlText);

                // CustomCalls get a fresh lang/default.txt per call.
                if (destDirectory == "CustomCalls")
                {
                    generateLocKeys(doc, directoryName + "/lang/default.txt", false);
                } 
                else if (destDirectory == "Calls")
                {
                    generateLocKeys(doc, Application.dataPath + "/langRegen.txt", true);
                }
                
                ids.Add(id);

            }

            return ids;
        }

	}
}
