/*
 * Loads the fixed catalogues of infrastructure, equipment and vehicle types into id-keyed
 * dictionaries when the singleton initializes, and builds the pools of call ids the game can
 * generate. The call pools come from a scan of workshop files and custom call folders, plus
 * built-in ids and ids gated on the installed Steam DLCs. The scan runs lazily the first time
 * either pool is requested, so both getters share the two cached lists. The same DLC checks also
 * decide which vehicles and equipment are unlocked, and map names are read from per-city XML tags
 * with a language fallback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Linq;
using Assets.Scripts.General;
using Call911.GameLogic;
using UnityEngine;
using System.Text.RegularExpressions;
using Call911.Managers;
using Call911.General;
using LocalizationEditor;
using Steamworks;


public class GameContent : Singleton<GameContent> {

	/// <summary>
	/// Each catalogue is filled once by loadAllTypes and read through the getById methods below.
	/// </summary>
	public NiceDictionary<string,EquipmentType> allTypeEquipent = new NiceDictionary<string, EquipmentType> ();
	public NiceDictionary<string,PoliceVehicleType> allTypeVehicle = new NiceDictionary<string, PoliceVehicleType> ();
	public NiceDictionary<string,InfrastructureType> allTypeInfrastructure = new NiceDictionary<string, InfrastructureType> ();
	/// <summary>
	/// Both lists stay null until groupConversations runs; the getters use that null as the sign
	/// that no scan has happened yet.
	/// </summary>
	private List<string> generableConv;
	private List<string> generableOnceConv;

	public GameContent() {
	}

	/// <summary>
	/// Rebuilds both pools from scratch. On platforms other than Windows or macOS, or in career
	/// mode, the lists are left empty but non-null, so the getters do not rescan.
	/// </summary>
	public void groupConversations() {
		Debug.Log ("checking conversations folders");
		generableConv = new List<string> ();
		generableOnceConv = new List<string> ();
		
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer
		    || Application.platform == RuntimePlatform.OSXEditor) {	
			if (!LevelData.isCareer) {
				// A single try covers the whole scan, so one unreadable file stops the remaining
				// files and folders and keeps only what was added before it.
				try {
					foreach (string f in Singleton<WorkShopTest>.instance.callFiles) {
						// For a workshop file ".../123/abc.xml", path becomes ".../123/" and id
						// becomes "abc". checkCallTypeInPath then opens path + "/" + id + ".xml".
						string path = Path.GetDirectoryName (f) + "/";
						string id = Path.GetFileNameWithoutExtension (f);
						checkCallTypeInPath (path, id);
					}

					// Each custom call folder must hold an XML file named after the folder. The
					// folder "mycall" is read as "mycall/mycall.xml", but a folder named "my.call"
					// yields the id "my", because the text after the dot is treated as an
					// extension.
					foreach (string folder in Directory.GetDirectories(Application.streamingAssetsPath + "/CustomCalls/")) {
						string id = Path.GetFileNameWithoutExtension (folder);				
						checkCallTypeInPath (folder, id);
					}

				} catch (Exception ex) {
					Debug.LogError ("error parsing files: " + ex);
				}
			}
		}
	}

	

	/// <summary>
	/// Reads only the elementProperties attribute of the first conversation element, lowercased,
	/// and leaves the classification to getConversationType.
	/// </summary>
	private void checkCallTypeInPath(string path, string id) {
		Debug.Log ("checking call id :" + id + "at path: "+path);
		using XmlTextReader reader = new XmlTextReader (path + "/" + id + ".xml"); 
		reader.XmlResolver = null;
		reader.ReadToFollowing ("conversation");  //the start of the element you are interested in
		reader.MoveToAttribute ("elementProperties");
		string propString = reader.Value.ToLower();

		getConversationType (propString, id, path);
		
		
		reader.Close ();
	}

	private void getConversationType(string propString, string id, string path) {
		// Stripping whitespace lets "Type = GenerableOnce" match as "type=generableonce".
		string trimmedString = Regex.Replace (propString, @"\s+", String.Empty);
		id = id.ToLower ();
		// The once-only test must come first, because "type=generable" is also a substring of
		// "type=generableonce" and would otherwise put one-time calls in the repeatable pool. A
		// file with neither marker is ignored.
		if (trimmedString.Contains ("type=generableonce")) {
			
			generableOnceConv.Add (id);
			Debug.LogWarning ("Call added to generableonce: " + id + " from: " + path);
		} else if (trimmedString.Contains ("type=generable")) {
			
			generableConv.Add (id);
			Debug.LogWarning ("Call added to generable: " + id + " from: " + path);
		} 
	}

	protected override void InitializeSingleton () {
		// This must run before loadAllTypes, because float.Parse in loadVehicles uses the thread
		// culture. A comma-decimal locale would misread values such as "1.5".
		System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		loadAllTypes ();
	}

	public void loadAllTypes() {
		loadInfrastructure ();
		loadEquipment ();
		loadVehicles ();
	}


	public void loadInfrastructure() {
		// Keys repeat each type's first constructor argument, so lookups by id find the matching
		// entry.
		allTypeInfrastructure.Add ("i_station", new InfrastructureType ("i_station","Police Department",String.Empty,500000,"police"));
		allTypeInfrastructure.Add ("i_hospital", new InfrastructureType ("i_hospital","Hospital",String.Empty,700000,"medical"));
		allTypeInfrastructure.Add ("i_firestation", new InfrastructureType ("i_firestation","Fire Station",String.Empty,500000,"fire"));
		allTypeInfrastructure.Add ("i_radar", new InfrastructureType ("i_radar","SpeedCamera",String.Empty,150000,String.Empty));
	}


	public void loadEquipment() {
		foreach (EquipmentType item in new List<EquipmentType> {
			new EquipmentType ("e_tonfa", "police", 200, "CRIMINAL", 10, 1f),
			new EquipmentType ("e_pistol", "police", 1000, "none", 20, 1f),
			new EquipmentType ("e_rifle", "police", 3000, "none", 20, 0.5f),
			new EquipmentType ("e_vest", String.Empty, 1500, "none", 0, 1f),
			new EquipmentType ("e_firstmedkit", String.Empty, 3000, "INJURED", 0, 1f),
			new EquipmentType ("e_techtools", String.Empty, 3000, "TECH", 0, 1f),
			new EquipmentType ("e_knife", String.Empty, 0, "none", 10, 1f),
			new EquipmentType ("e_baseball", String.Empty, 0, "none", 15, 2f),
			new EquipmentType ("e_fist", String.Empty, 0, "none", 5, 1f),
			new EquipmentType ("e_terminal", "police", 3000, "CRIMINAL", 0, 1f),
			new EquipmentType ("e_defuse", "police", 5000, "BOMB", 0, 1f),
			new EquipmentType ("e_taser", "police", 3000, "none", 0, 0.05f),
			new EquipmentType ("e_shotgun", "police", 2000, "none", 60, 3f),
			new EquipmentType ("e_defib", String.Empty, 5000, "INJURED", 0, 1f),
			new EquipmentType ("e_dog", "police", 3000, "SEARCH", 30, 3f),
			new EquipmentType ("e_firesuit", "fire", 2500, "FIRE", 0, 1f),
			new EquipmentType ("e_exting", String.Empty, 1000, "FIRE", 0, 1f),
			new EquipmentType ("e_firemask", "fire", 2000, "none", 0, 1f),
			new EquipmentType ("e_chestcomp", "medical", 3000, "INJURED", 0, 1f),
			new EquipmentType ("e_peppers", "police", 500, "none", 0, 0.2f),
			new EquipmentType ("e_riotcont", "police", 2500, "none", 5, 0.25f),
			new EquipmentType ("e_searchvest", String.Empty, 3500, "SEARCH", 0, 1f),
			new EquipmentType ("e_drone", String.Empty, 1500, "SEARCH", 0, 1f),
			new EquipmentType ("e_termo", String.Empty, 2500, "SEARCH", 0, 1f),
			new EquipmentType ("e_nightvision", "police", 1000, String.Empty,0 ,1f),
			new EquipmentType ("e_searchdog", String.Empty, 2000, "SEARCH", 0 ,1f)
		}) {			
			// Each equipment type is stored under its own id.
			allTypeEquipent.Add (item.id, item);
		}
	}

	public List<string> getAllGenerableOnceConversations() {
		// The first request triggers the folder scan; later calls reuse the cached list.
		if (this.generableOnceConv == null) {
			groupConversations();
		}

		// These ids go into a copy of the scanned list, so each call returns them once and what a
		// caller removes from its list stays out of the others.
		List<string> generableOnceConv = new List<string> (this.generableOnceConv);
		// Built-in one-time ids are appended after whatever the scan found, so a scanned id may
		// appear twice.
		generableOnceConv.Add ("89");
		generableOnceConv.Add ("97");
		generableOnceConv.Add ("81");
		generableOnceConv.Add ("68");
		generableOnceConv.Add ("53");
		generableOnceConv.Add ("107");
		generableOnceConv.Add ("102");
		generableOnceConv.Add ("own24");
		generableOnceConv.Add ("own79");
		generableOnceConv.Add ("82a");
		generableOnceConv.Add ("steve");
		generableOnceConv.Add ("ch4");

		// The seasonal window spans the year end, so it needs two month and day conditions joined
		// by OR.
		if ((DateTime.Today.Month == 12 && DateTime.Today.Day > 20) || (DateTime.Today.Month == 1 && DateTime.Today.Day <= 6)) {
			generableOnceConv.Add ("xmas");
		}

		// DLC-gated calls join the pool only while hasDLC reports that DLC as present.
		if (hasDLCFirstResponse ()) {
			generableOnceConv.Add ("go90");
			generableOnceConv.Add ("ksold3");
			generableOnceConv.Add ("chris");
		}
		if (hasDLCSaR ()) {
			generableOnceConv.Add ("alb4search");
			generableOnceConv.Add ("ch1search");
			generableOnceConv.Add ("rapecall");
				
		}

		
		return generableOnceConv;
	}


	/// <summary>
	/// Like the one-time list, these ids go into a copy of the scanned list, and some ids are listed
	/// twice. Duplicates raise their share in the returned list.
	/// </summary>
	public  List<string> getAllGenerableConversations() {
		if (this.generableConv == null) {
			groupConversations();
		}

 


		List<string> generableConv = new List<string> (this.generableConv);
		generableConv.Add (  "gen10");
		generableConv.Add (  "gen10_3");
		generableConv.Add (  "gen11");
		generableConv.Add (  "gen11_2");
		generableConv.Add (  "gen12");
		generableConv.Add (  "gen12");
		generableConv.Add (  "gen13");
		generableConv.Add (  "gen13_2");
		generableConv.Add (  "gen14");
		generableConv.Add (  "gen16");
		generableConv.Add (  "gen18");
		generableConv.Add (  "gen19");
		generableConv.Add (  "gen20");
		generableConv.Add (  "gen20_2");
		generableConv.Add (  "gen21");
		generableConv.Add (  "gen22");
		generableConv.Add (  "gen19");
		generableConv.Add (  "gen21");
		generableConv.Add (  "gen22");
		// With no DLC and no scanned calls, the list holds 19 entries. gen12, gen19, gen21 and
		// gen22 appear twice each, so a uniform pick chooses each of them with probability 2/19
		// and each other id with 1/19.
		if (hasDLCELM ()) {
			generableConv.Add (  "genbreath");
			generableConv.Add (  "genvandals");
					
		}
		if (hasDLCSaR ()) {
			generableConv.Add (  "gensearch");
			generableConv.Add (  "gen11search");
			generableConv.Add (  "gen11_2search");
			generableConv.Add (  "gen16search");
			generableConv.Add (  "genhomeless");
			
		}
		
		return generableConv;
	}

	/// <summary>
	/// A vehicle is unlocked if the current level lists it as buyable or its dlc code names an
	/// owned DLC. An empty dlc attribute matches no tag.
	/// </summary>
	public List<string> getUnlockedVehicles() {
		List<string> lista = new List<string> ();
		foreach (PoliceVehicleType item in allTypeVehicle.Values) {
			if (Singleton<GameManager>.instance.levelData.buyableVehicle.Contains (item.id) || isDLCenalbedByCode (item.dlc)) {
				
				lista.Add (item.id);
			}
		}
		
		
		return lista;
	}

	/// <summary>
	/// The level's buyable ids come first, then each owned DLC's items. An id the level already
	/// lists is added again, so callers may see duplicates.
	/// </summary>
	internal List<string> getUnlockedEquipment() {
		List<string> lista = new List<string> ();
		foreach (string item in Singleton<GameManager>.instance.levelData.buyableEquipent) {
			lista.Add (item);
		}

		if (hasDLCSpecialResources ()) {
			lista.Add ("e_defuse");
			lista.Add ("e_taser");
			lista.Add ("e_shotgun");
			lista.Add ("e_defib");
			lista.Add ("e_dog");
			lista.Add ("e_firesuit");
		}
		if (hasDLCFirstResponse ()) {
			lista.Add ("e_exting");
			lista.Add ("e_firemask");
			lista.Add ("e_chestcomp");
		}
		if (hasDLCELM ()) {
			lista.Add ("e_peppers");
			lista.Add ("e_riotcont");
		}
		if (hasDLCSaR ()) {
			lista.Add ("e_searchvest");
			lista.Add ("e_drone");
			lista.Add ("e_termo");
			lista.Add ("e_nightvision");
			lista.Add ("e_searchdog");
		}

		return lista;
	}

	/// <summary>
	/// A DLC counts only when it is installed and the second fixed app id is not. Any exception,
	/// such as Steam not being available, is logged and treated as not owned.
	/// </summary>
	private bool hasDLC(uint dlcID) {
		try {
			bool dlcPresent = false;
			dlcPresent = SteamApps.BIsDlcInstalled((AppId_t)dlcID) && !SteamApps.BIsDlcInstalled((AppId_t)792580);

			
			return dlcPresent;
						
		} catch (Exception e) {
			Debug.LogError(e);
			return false;
		}

	}

	public bool hasDLCFirstResponse() {
		return hasDLC (606970);
	}
	public bool hasDLCSpecialResources() {
		return hasDLC (580730);
	}
	public bool hasDLCELM() {
		return hasDLC (580731);
	}
	public bool hasDLCSaR() {
		return hasDLC (606971);
	}

	/// <summary>
	/// Matches by substring on the uppercased code, in the order SR, ELM, FR, SNR. A code
	/// containing several tags succeeds if any one of its DLCs is owned. "SNR" does not contain
	/// "SR", so Search and Rescue vehicles depend only on hasDLCSaR.
	/// </summary>
	public bool isDLCenalbedByCode(string code) {
		code = code.ToUpper ();
		if (code.Contains ("SR") && hasDLCSpecialResources()) {
			return true;
		} else if (code.Contains ("ELM") && hasDLCELM()) {
			return true;
		} else if (code.Contains ("FR") && hasDLCFirstResponse()) {
			return true;
		} else if (code.Contains ("SNR") && hasDLCSaR()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the "vehicleTypes2" text resource and builds one PoliceVehicleType from each child of
	/// the root's vehicleTypes node. Names and descriptions come from localization keys built from
	/// the id. A missing numeric attribute gives an empty string, which the Parse calls reject.
	/// </summary>
	public void loadVehicles() {
		XmlDocument m_xml = new XmlDocument ();
		var xmlFile = Resources.Load ("vehicleTypes2") as TextAsset;
		m_xml.LoadXml (xmlFile.text);
		XmlElement root = m_xml.DocumentElement;
		XmlNode vehicleTypesNode = root.SelectSingleNode ("vehicleTypes");
		foreach (XmlElement vehicleType in vehicleTypesNode.ChildNodes) {			
			PoliceVehicleType type = new PoliceVehicleType ();
			type.id = vehicleType.GetAttribute ("id");
			type.name = LEManager.Get("management.vehicle.name."+type.id);
			type.type = vehicleType.GetAttribute ("type");
			type.description = LEManager.Get("management.vehicle.description."+type.id);
			type.armour = float.Parse (vehicleType.GetAttribute ("armour"));
			type.criminalsSeats = int.Parse (vehicleType.GetAttribute ("placesCriminals"));
			type.teammembersSeats = int.Parse (vehicleType.GetAttribute ("placesPolice"));
			type.placesInjuried = int.Parse (vehicleType.GetAttribute ("placesInjuried"));
			type.icon = vehicleType.GetAttribute ("icon");
			// Each icon name loads two sprites from Icons/Teams: the plain one and one with the
			// "_Black" suffix.
			type.iconSprite = Resources.Load<Sprite> ("Icons/Teams/" + type.icon);
			type.iconSpriteBlack = Resources.Load<Sprite> ("Icons/Teams/" + type.icon +"_Black");
			type.maxInTeam = int.Parse (vehicleType.GetAttribute ("maxInTeam"));
			type.maxSpeed = float.Parse (vehicleType.GetAttribute ("speed"));
			type.acceleration = float.Parse (vehicleType.GetAttribute ("acceleration"));
			type.speedModif = float.Parse (vehicleType.GetAttribute ("speedmodif"));
			type.terrain = vehicleType.GetAttribute ("terrain");
			type.visibility = float.Parse (vehicleType.GetAttribute ("visibility"));
			// Only the exact text "YES" enables patrols; "yes" or a missing attribute gives false.
			type.patrols = vehicleType.GetAttribute ("patrols") == "YES" ? true : false; 
			type.price = int.Parse(vehicleType.GetAttribute("price"));
			type.bonus = vehicleType.GetAttribute("bonus");
			type.dlc = vehicleType.GetAttribute("dlc");
			type.upkeep = int.Parse(vehicleType.GetAttribute("upkeep"));
			allTypeVehicle.Add (type.id, type);
			
		}	
		Debug.Log ("Loading vehicle types COMPLETE! types no: " + allTypeVehicle.Count);
		
	}

	public PoliceVehicleType getVehicleTypeById(string ofTypeId) {
		return allTypeVehicle [ofTypeId];
	}

	internal EquipmentType getEquipmentTypeById(string ofTypeId) {
		return allTypeEquipent [ofTypeId];
	}

	internal InfrastructureType getInfastructureTypeById(string ofTypeId) {
		return allTypeInfrastructure [ofTypeId];
	}

	/// <summary>
	/// Tries the tag for the current language's two-letter prefix, then "name:en", then plain
	/// "name", and returns null if none exists. For example, a loc set starting with "es" looks for
	/// "name:es" first. Each attempt reopens and rescans the city file.
	/// </summary>
	public string getLocalizedName(string cityID) {
		string path = Application.persistentDataPath + "/Maps/" + cityID + ".xml";
		string name = getValueFromXML (path, "name:"+LEManager.CurrentLocSet.Substring(0,2));

		if (name == null) {
			name = getValueFromXML (path, "name:en");
			if (name == null) {
				name = getValueFromXML (path, "name");
			} 
		}

        return name;
		
	}

	/// <summary>
	/// Scans the tag elements under the first city element and returns the v attribute of the first
	/// tag whose k equals attribute. Closing the subtree on a match makes the next Read return
	/// false, so later tags are not checked. Returns null when no tag matches.
	/// </summary>
	public string getValueFromXML(string xmlPath, string attribute) {
		string value = null;
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.IgnoreWhitespace = true;
		using XmlReader reader = XmlReader.Create (xmlPath, settings);
		reader.ReadToFollowing ("city");
		XmlReader sr = reader.ReadSubtree ();
		while (sr.Read ()) {
			if (sr.Name == "tag") {
				string key = sr.GetAttribute ("k");
				if (key == attribute) {
					value = sr.GetAttribute ("v");
					sr.Close();
				}
			}
		}
		reader.Close ();
		return value;
	}

	/// <summary>
	/// Returns a new list each call holding every id the SaR branches of the two pool getters add,
	/// except genhomeless.
	/// </summary>
	public List<string> getSearchConvIds() {
		return new List<string>(){"rapecall","gensearch","alb4search","ch1search","gen11search","gen11_2search","gen16search"};

	}
}
