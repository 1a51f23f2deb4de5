/*
 * Builds the starting LevelData for a city. getLevelData reads the selected city ID and, when a
 * scenario is active or career mode is forced, hands off to a fixed per-city builder, some of them
 * gated on owned DLC content. Any other case goes to generateDefaultData, which scales the setup
 * by the city's level. Each builder fills one fresh LevelData with its own mix of conversation
 * specs, call and report timing chosen by the static LevelData.careerMode, end conditions, bought
 * vehicles, spare equipment and staff, squads from generateRandomSquad, buildings from
 * makeInfrastructure, shop lists, recruits and report popularities. All builders read global state
 * at call time (Preferences, the GameContent catalogues, GameManager's city data and report
 * generator), so that state must be loaded before getLevelData runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Call911.GameLogic
{
    /// <summary>
    /// Has no fields and only static members; every builder reads the globals it needs at call time
    /// and writes only into the LevelData it creates.
    /// </summary>
    public class LevelDataGenerator
    {
        /// <summary>
        /// Nothing to initialise, since the class holds no state; the builders are called
        /// statically and need no instance.
        /// </summary>
        public LevelDataGenerator()
        {
        }

        /// <summary>
        /// Chooses a builder from Preferences.cityID and returns the LevelData that builder makes.
        /// Every path constructs a new LevelData, so two calls never hand back the same instance.
        /// The first matching ID returns at once, so at most one city builder runs per call.
        /// </summary>
        public static LevelData getLevelData()
        {
            // The city-specific builders are reached only when a scenario is selected or the
            // PreferencesEdit forceCareerMode switch is on. Otherwise the city ID is not inspected
            // here at all, and the default builder runs whatever city is loaded.
            if (Preferences.currentScenario != null || Call911.General.Singleton<PreferencesEdit>.instance.forceCareerMode)
            {

                // IDs are compared with == as exact strings, so an ID that differs in any
                // character, spacing or case matches none of these branches and falls through to
                // the later checks and finally to generateDefaultData.
                if (Preferences.cityID == "150921582")
                {
                    return generateKapolei();

                }
                else if (Preferences.cityID == "26819236")
                {
                    return generateSanFrancisco();

                }
                else if (Preferences.cityID == "151364049")
                {
                    return generateAlbuquerque();

                }
                else if (Preferences.cityID == "153388690")
                {
                    return generateChicago();

                }
                else if (Preferences.cityID == "61785451")
                {
                    return generateNewYork();

                }
                else if (Preferences.cityID == "158368533")
                {
                    return generateWashington();
                }

                else if (Call911.General.Singleton<GameContent>.instance.hasDLCELM())
                {
                    if (Preferences.cityID == "campaign_miami")
                    {
                        return generateMiami();

                    }
                    else if (Preferences.cityID == "158809705")
                    {
                        return generateBoston();
                    }
                }

                // A separate if rather than another else-if, so the SaR IDs are tested whether or
                // not the ELM block above ran. Without SaR content these two IDs reach
                // generateDefaultData instead of their own builders.
                if (Call911.General.Singleton<GameContent>.instance.hasDLCSaR())
                {
                    if (Preferences.cityID == "150921144")
                    {
                        return generateAnchorage();
                    }
                    else if (Preferences.cityID == "campaign_detroit")
                    {
                        return generateDetroit();
                    }
                }
            }
            // Fallback for every unmatched ID, for missing DLC, and for the case where neither a
            // scenario nor forced career mode is active.
            return generateDefaultData();
        }

        /// <summary>
        /// Creates a squad on ld and gives it a new vehicle instance of the catalogue key passed as
        /// type. It then seats up to maxMembers newly made team members, whose class and weapon
        /// depend on the vehicle type's own type string. The squad is returned so callers can edit
        /// members afterwards, as generateDefaultData and createMiamiVice do. Every call in this
        /// class passes 2 for maxMembers.
        /// </summary>
        public static PoliceSquad generateRandomSquad(LevelData ld, string type, int maxMembers = 2)
        {
            PoliceSquad squad = ld.createPoliceSquad();
            // The vehicle comes from the allTypeVehicle catalogue by key, so a builder's squad key
            // must exist there. The instance is new for every squad, so squads built from the same
            // key hold separate vehicles.
            PoliceVehicleInstance vehicle = new PoliceVehicleInstance(Call911.General.Singleton<GameContent>.instance.allTypeVehicle[type]);
            squad.assignVehicle(vehicle);
            // The loop stops at whichever is smaller, the vehicle's teammembersSeats or
            // maxMembers. With four seats and maxMembers 2 it runs for i = 0 and 1, giving two
            // members. With one seat it runs only for i = 0. With zero seats or maxMembers 0
            // nobody is added.
            for (int i = 0; i < vehicle.ofType.teammembersSeats && i < maxMembers; i++)
            {
                TeamMember tm = null;
                // The branch keys on vehicle.ofType.type, the category stored in the vehicle type,
                // not on the catalogue key passed in. Two different keys that share a category
                // therefore get the same kind of member.
                if (vehicle.ofType.type == "police")
                {
                    tm = new Policeman();
                    // Each police member gets its own new pistol instance from allTypeEquipent, so
                    // members of one squad do not share one EquipmentInstance.
                    tm.equipment1 = new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.allTypeEquipent["e_pistol"]);
                }
                else if (vehicle.ofType.type == "medical")
                {
                    // Medics and firemen get no starting equipment in this method.
                    tm = new Medic();
                }
                else if (vehicle.ofType.type == "fire")
                {
                    tm = new Fireman();
                }
                else if (vehicle.ofType.type == "army")
                {
                    // army vehicles are staffed with the Policeman class but armed with a rifle
                    // instead of a pistol.
                    tm = new Policeman();
                    tm.equipment1 = new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.allTypeEquipent["e_rifle"]);
                    // Appearance is also changed here: hatNo 4. No other branch touches
                    // appearance.
                    tm.appearance.hatNo = 4;
                }

                // The second argument is true only for the first member seated (i == 0) and false
                // for every later one.
                squad.assignPoliceman(tm, i == 0);
            }
            // Callers that ignore the return value still get the squad, because it was created
            // through ld.createPoliceSquad before any member was added.
            return squad;
        }

        /// <summary>
        /// Appends one InfrastructureInst to ld.infrastructure for each point of interest in the
        /// current city's police, hospital and fire_station lists, in that order. These use the
        /// i_station, i_hospital and i_firestation types respectively. Each instance takes lat and
        /// lon from the point and keeps the MapPoint itself in mp. GameManager's cityData must be
        /// loaded first. The method appends without clearing, so a second call on the same
        /// LevelData adds every building again.
        /// </summary>
        public static void makeInfrastructure(LevelData ld)
        {
            // The bound is read from the police POI list on every pass. An empty list adds no
            // stations and moves straight on to hospitals.
            for (int i = 0; i < Call911.General.Singleton<Call911.Managers.GameManager>.instance.cityData.POIs["police"].Count; i++)
            {
                InfrastructureInst inst = new InfrastructureInst(Call911.General.Singleton<GameContent>.instance.allTypeInfrastructure["i_station"]);
                // Each list element is cast with as MapPoint. Position is stored twice, as lat/lon
                // on the instance and through the mp reference set just below.
                inst.lat = (Call911.Managers.GameManager.instance.cityData.POIs["police"][i] as MapPoint).lat;
                inst.lon = (Call911.Managers.GameManager.instance.cityData.POIs["police"][i] as MapPoint).lon;
                inst.mp = Call911.Managers.GameManager.instance.cityData.POIs["police"][i] as MapPoint;
                ld.infrastructure.Add(inst);
            }

            // Same pattern for hospitals, using the i_hospital infrastructure type.
            for (int i = 0; i < Call911.Managers.GameManager.instance.cityData.POIs["hospital"].Count; i++)
            {
                InfrastructureInst inst = new InfrastructureInst(Call911.General.Singleton<GameContent>.instance.allTypeInfrastructure["i_hospital"]);
                inst.lat = (Call911.Managers.GameManager.instance.cityData.POIs["hospital"][i] as MapPoint).lat;
                inst.lon = (Call911.Managers.GameManager.instance.cityData.POIs["hospital"][i] as MapPoint).lon;
                inst.mp = Call911.Managers.GameManager.instance.cityData.POIs["hospital"][i] as MapPoint;
                ld.infrastructure.Add(inst);
            }

            // Same pattern for fire stations, using the i_firestation type.
            for (int i = 0; i < Call911.Managers.GameManager.instance.cityData.POIs["fire_station"].Count; i++)
            {
                InfrastructureInst inst = new InfrastructureInst(Call911.General.Singleton<GameContent>.instance.allTypeInfrastructure["i_firestation"]);
                inst.lat = (Call911.Managers.GameManager.instance.cityData.POIs["fire_station"][i] as MapPoint).lat;
                inst.lon = (Call911.Managers.GameManager.instance.cityData.POIs["fire_station"][i] as MapPoint).lon;
                inst.mp = Call911.Managers.GameManager.instance.cityData.POIs["fire_station"][i] as MapPoint;
                ld.infrastructure.Add(inst);
            }
        }

        /// <summary>
        /// Kapolei setup, the smallest of the fixed builders. It has eight squads, two spare
        /// people, no spare equipment, 10000 cash, three buyable equipment keys and three vehicle
        /// keys, and reputationBorder 100, the lowest border any builder here sets. It ends with
        /// resetSearchReportsPopularity, so search-type reports stay at zero until the search
        /// tutorial is completed.
        /// </summary>
        public static LevelData generateKapolei()
        {
            LevelData ld = new LevelData();

            // Kapolei and generateDefaultData both assign a new ScenarioConversations before using
            // it. The other builders add specs to whatever ld.scenarioConversations already holds
            // after construction.
            ld.scenarioConversations = new ScenarioConversations();
            // LevelData.careerMode is static, so this branch follows the global mode at build
            // time, not anything stored in this ld. The daily-routine branch gets four specs and a
            // 45–90 call window. The other branch gets nine specs, a narrow 88–93 window and
            // endCityAfterDuties 2, which the daily branch never sets.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                // Each ConversationSpec is an ID plus two integers. Specs built without a fourth
                // argument carry no string list. The same ID can appear with different integers in
                // the two branches, as 53 does here at (0,0) against (0,1).
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("53", 0, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("81", 0, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own67", 1, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("107", 2, 1));
                ld.callTimesMin = 45;
                ld.callTimesMax = 90;
            }
            else
            {
                // Non-daily specs run in ascending pairs from (0,0) to (0,3), then (1,0) to (1,4).
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("81", 0, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("53", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("chris", 0, 2));
                // The optional fourth argument is a list of string keys given to the spec as is.
                // The same ID gets different lists in different cities: gen12 carries
                // child/empty/emptymed here but buttcall/empty/emptymed in Chicago.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen12", 0, 3, new List<string>() { "child", "empty", "emptymed" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen18", 1, 0, new List<string>() { "3", "4", "fight", "noises", "idk", "family" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 1, new List<string>() { "weeks", "headache", "othersym", "noeat", "burritoeat" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own67", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen22", 1, 3, new List<string>() { "2", "2b", "side", "mall", "illegal", "blocking", "myspot", "nospace", "privat" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen21", 1, 4, new List<string>() { "running", "three", "four", "bottle", "knife", "light", "heavy", "calmno", "police1n" }));
                // Min and max are only 5 apart (88 and 93), against a 45-wide window (45 to 90) in
                // the daily branch.
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                // Set only outside daily routine. In daily routine this field keeps whatever value
                // the new LevelData has.
                ld.endCityAfterDuties = 2;
            }



            // A fresh ScenarioEndConditions with only reputationBorder set. No necessary calls are
            // listed for this city.
            ld.endConditions = new ScenarioEndConditions();
            ld.endConditions.reputationBorder = 100;

            // Buys a tech truck from the catalogue before any squad exists. Cash is assigned
            // further down, so ld.cash is set to 10000 at that point whatever buyVehicle did to
            // it.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_techtruck"]);

            // Eight squads: two police cars and a police van, three medical vans, two fire trucks.
            // With maxMembers 2 each, at most 16 members are seated.
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);

            // Buildings come from the loaded city's points of interest, not from Kapolei-specific
            // data, so their number depends on the map.
            makeInfrastructure(ld);


            // Two people start unassigned, one Policeman and one Medic, separate from the 15
            // recruitables added below.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());

            // Shop entries are catalogue keys stored as strings. The spare equipment in other
            // builders is stored as EquipmentInstance objects instead.
            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_firstmedkit");


            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_firetruck");


            // Assigned after buyVehicle and the squads, so this literal replaces any earlier
            // change to ld.cash.
            ld.cash = 10000;
            // Five each of Policeman, Medic and Fireman, 15 recruitables in all, the most offered
            // by any fixed builder.
            for (int i = 0; i < 5; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 5; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 5; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // The report window is set outside the careerMode branch, so both modes share 30–60.
            ld.reportTimesMin = 30;
            ld.reportTimesMax = 60;

            // The flag is set before any setReportPopularity call. The values that follow run from
            // 1 to 18 for this city, with rep_speeding the highest at 18.
            ld.reportsNullPopulatities = true;
            ld.setReportPopularity("rep_rape", 1);
            ld.setReportPopularity("rep_suecide_attemp", 1);

            ld.setReportPopularity("rep_vandals", 2);
            ld.setReportPopularity("rep_carblock", 8);
            ld.setReportPopularity("rep_house_invade", 5);
            ld.setReportPopularity("rep_gun_raid", 2);
            ld.setReportPopularity("rep_family_abuse", 3);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 3);
            ld.setReportPopularity("rep_firehouse", 2);
            ld.setReportPopularity("rep_firebuilding", 2);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 4);
            ld.setReportPopularity("rep_caraccident", 2);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 4);
            ld.setReportPopularity("rep_pickpocket", 7);
            ld.setReportPopularity("rep_car_steal", 6);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 3);
            ld.setReportPopularity("rep_mad_driver", 1);
            ld.setReportPopularity("rep_beating", 2);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 13);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 18);
            ld.setReportPopularity("rep_loud_party", 10);
            ld.setReportPopularity("rep_drinking_in_public", 10);

            // Runs after every setReportPopularity above, so the tutorial zeros for search-type
            // reports are the last values written.
            resetSearchReportsPopularity(ld);
            return ld;
        }

        /// <summary>
        /// Albuquerque setup. It has 2000 cash, six spare staff, six spare equipment items, a
        /// bought fire truck, nine squads, five buyable equipment keys and six vehicle keys, and
        /// reputationBorder 190. It adds its specs to the existing ld.scenarioConversations without
        /// assigning a new one, and ends with resetSearchReportsPopularity.
        /// </summary>
        public static LevelData generateAlbuquerque()
        {
            LevelData ld = new LevelData();

            // Unlike Kapolei, report timing is set inside each branch. Daily routine uses calls
            // 40–80 and reports 25–50. The other mode uses calls 88–93, reports 20–30 and
            // endCityAfterDuties 2.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {

                // Daily routine keeps the five named calls (alb1–alb4 and bribe) but moves some to
                // other pairs. alb2 is (0,3) in both modes, while alb4 is (3,1) here and (1,0) in
                // the other branch.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb2", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb1", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("bribe", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb3", 2, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb4", 3, 1));
                ld.callTimesMin = 40;
                ld.callTimesMax = 80;
                ld.reportTimesMin = 25;
                ld.reportTimesMax = 50;
            }
            else
            {
                // Ten specs that mix named calls with gen entries carrying key lists, in pairs
                // (0,0)–(0,4) then (1,0)–(1,4).
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb1", 0, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 0, 1, new List<string> { "2b", "2c", "idk", "hour", "shop", "parking" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13", 0, 2, new List<string> { "faintyes", "drunkno", "breathno", "breathy", "injuriesyes" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb2", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20", 0, 4, new List<string> { "garbage", "garage" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb4", 1, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 1, 1, new List<string> { "w1", "w2" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("bribe", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11", 1, 3, new List<string> { "wheny", "2b", "injured0", "way2", "way1", "fineb", "finea" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("alb3", 1, 4));
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 30;
                ld.endCityAfterDuties = 2;
            }




            ld.endConditions = new ScenarioEndConditions();
            // 190 is the border for this city, up from Kapolei's 100.
            ld.endConditions.reputationBorder = 190;

            // The bought fire truck is in addition to the ve_firetruck squad generated below.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_firetruck"]);

            // Spare equipment is looked up through getEquipmentTypeById, not through the
            // allTypeEquipent dictionary that generateRandomSquad uses. It gives two each of
            // pistol, vest and first-aid kit, six items in all.
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_firstmedkit")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_firstmedkit")));

            // Here buildings are added before the squads, the reverse of the order in Kapolei.
            makeInfrastructure(ld);

            // Six spare staff, two of each class.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());
            ld.unassignedPoliceman.Add(new Fireman());

            // Set after buyVehicle, so the level starts this step at exactly 2000. baseIncome is
            // never set by a fixed builder, only by generateDefaultData.
            ld.cash = 2000;

            // Nine squads, including a police bike and a tech truck, so up to 18 seated members.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);

            // The rifle and tech tools become buyable here. Kapolei offers neither.
            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");

            // Six vehicle keys, adding the police bike, medical transport and tech truck to
            // Kapolei's three.
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");

            // Three recruits of each class, nine in all.
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // The table adds rep_desperate, rep_assault and rep_mafia to Kapolei's set and raises
            // rep_firebuilding from 2 to 20.
            ld.reportsNullPopulatities = true;
            ld.setReportPopularity("rep_rape", 1);
            ld.setReportPopularity("rep_suecide_attemp", 1);
            ld.setReportPopularity("rep_desperate", 1);
            ld.setReportPopularity("rep_assault", 1);
            ld.setReportPopularity("rep_vandals", 3);
            ld.setReportPopularity("rep_mafia", 1);
            ld.setReportPopularity("rep_carblock", 10);
            ld.setReportPopularity("rep_house_invade", 7);
            ld.setReportPopularity("rep_gun_raid", 3);
            ld.setReportPopularity("rep_family_abuse", 4);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 3);
            ld.setReportPopularity("rep_firehouse", 3);
            ld.setReportPopularity("rep_firebuilding", 20);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 3);
            ld.setReportPopularity("rep_caraccident", 3);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 5);
            ld.setReportPopularity("rep_pickpocket", 10);
            ld.setReportPopularity("rep_car_steal", 10);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 5);
            ld.setReportPopularity("rep_mad_driver", 3);
            ld.setReportPopularity("rep_beating", 10);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 15);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 20);
            ld.setReportPopularity("rep_loud_party", 10);
            ld.setReportPopularity("rep_drinking_in_public", 10);

            // Search-type reports are zeroed last while the search tutorial is not completed.
            resetSearchReportsPopularity(ld);
            return ld;
        }

        /// <summary>
        /// Chicago setup. It has reputationBorder 250, a bought medical van, six spare items
        /// including tech tools, six spare staff, 2000 cash, twelve squads including a medical
        /// helicopter, and ten buyable vehicle keys. It sets report popularities but never calls
        /// resetSearchReportsPopularity, so nothing in this builder zeroes search-type reports.
        /// </summary>
        public static LevelData generateChicago()
        {
            LevelData ld = new LevelData();

            // Daily routine has six named calls with calls 35–70 and reports 20–40. The other mode
            // has ten specs with calls 88–93, reports 20–30 and endCityAfterDuties 2.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("68", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own79", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("131", 1, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("97", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch1", 3, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch4", 2, 2));
                ld.callTimesMin = 35;
                ld.callTimesMax = 70;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 40;
            }
            else
            {
                // gen21 gets a different key list here from Kapolei's gen21, so list contents are
                // chosen per city, not per ID.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen21", 0, 0, new List<string> { "three", "two", "four", "police1y", "lightw", "weapons", "started", "light", "calm" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own79", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("131", 0, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11", 0, 3, new List<string> { "wheny", "2b", "injured0", "way2", "way1", "fineb", "finea" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("68", 0, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 0, new List<string> { "headache", "weeks", "party", "vine", "burritoeat", "musheat", "doctime", "noother", "diar" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("97", 1, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch4", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen12", 1, 3, new List<string> { "buttcall", "empty", "emptymed" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ch1", 1, 4));
                ld.endCityAfterDuties = 2;
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 30;
            }



            ld.endConditions = new ScenarioEndConditions();
            // 250, up from Albuquerque's 190.
            ld.endConditions.reputationBorder = 250;

            // A medical van is the bought vehicle here, on top of the two medical van squads
            // below.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medvan"]);

            // Two pistols, two vests, one first-aid kit and one tech tools set.
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_firstmedkit")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_techtools")));

            makeInfrastructure(ld);

            // Two spare staff of each class, as in Albuquerque.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 2000;

            // Twelve squads: five police (two bikes, two cars, a van), four medical (two vans, a
            // transport, a helicopter) and three fire or tech vehicles.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            // Same five equipment keys as Albuquerque.
            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");

            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");

            // Ten vehicle keys, adding the police van, medical helicopter, medical car and fire
            // van to the shop.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");

            // Nine recruits, three per class.
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // Adds IDs not set by the earlier builders, such as rep_bombing_threat,
            // rep_known_terrorist, rep_prison_escape and rep_fight, each at low values of 1 to 3.
            ld.reportsNullPopulatities = true;
            ld.setReportPopularity("rep_bombing_threat", 1);
            ld.setReportPopularity("rep_rape", 2);
            ld.setReportPopularity("rep_suecide_attemp", 2);
            ld.setReportPopularity("rep_desperate", 1);
            ld.setReportPopularity("rep_known_terrorist", 1);
            ld.setReportPopularity("rep_prison_escape", 1);
            ld.setReportPopularity("rep_assault", 1);
            ld.setReportPopularity("rep_fight", 3);
            ld.setReportPopularity("rep_vandals", 4);
            ld.setReportPopularity("rep_carblock", 10);
            ld.setReportPopularity("rep_house_invade", 10);
            ld.setReportPopularity("rep_gun_raid", 2);
            ld.setReportPopularity("rep_family_abuse", 5);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 5);
            ld.setReportPopularity("rep_firehouse", 2);
            ld.setReportPopularity("rep_firebuilding", 20);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 3);
            ld.setReportPopularity("rep_caraccident", 3);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 5);
            ld.setReportPopularity("rep_pickpocket", 10);
            ld.setReportPopularity("rep_car_steal", 10);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 5);
            ld.setReportPopularity("rep_mad_driver", 3);
            ld.setReportPopularity("rep_beating", 10);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 15);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 20);
            ld.setReportPopularity("rep_loud_party", 10);
            ld.setReportPopularity("rep_drinking_in_public", 10);

            // Returned without the search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// San Francisco setup, the only builder here with call-based end conditions: five listed
        /// call IDs with requiredCallsNumber 3, alongside reputationBorder 330. It also logs
        /// event_sf, buys two vehicles, starts with only two spare firemen and 2000 cash, makes
        /// fourteen squads and offers twelve distinct vehicle keys.
        /// </summary>
        public static LevelData generateSanFrancisco()
        {
            LevelData ld = new LevelData();


            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                // The five calls 287–291 appear in both branches at the same pairs, (2,2) to
                // (2,6), so the calls named in the end conditions are added in either mode. Daily
                // routine adds nothing else.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("287", 2, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("288", 2, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("289", 2, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("290", 2, 5));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("291", 2, 6));
                // Daily routine uses calls 30–60 and reports 20–40.
                ld.callTimesMin = 30;
                ld.callTimesMax = 60;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 40;
            }
            else
            {
                // Seventeen specs outside daily routine: twelve gen and named calls at pairs (0,0)
                // through (2,1), followed by the same five end-condition calls.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10", 0, 0, new List<string> { "wheny", "injured0", "cars1", "cars2", "injuriesa1", "whoi", "whoduno" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11_2", 0, 1, new List<string> { "2b", "wheny", "injured1", "injured2", "way3", "weapon1" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ksold3", 0, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13", 0, 3, new List<string> { "breathyes", "drunkyes", "blockn", "breathsmell", "breathy", "cprno" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 0, 4, new List<string> { "w2", "w3", "ex1" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 1, 0, new List<string> { "now", "idk", "nolegal", "asshole", "noelse", "yesyes", "gta" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20", 1, 1, new List<string> { "garbage", "room", "nocar", "sbig", "burnout" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("go90", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen12", 1, 3, new List<string> { "buttcall", "child", "empty" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen18", 1, 4, new List<string> { "2", "4", "party", "fight", "students", "family" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen21", 2, 0, new List<string> { "running", "three", "two", "noweapons", "started", "heavy", "police1y" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 2, 1, new List<string> { "now", "weeks", "nosymp", "diar", "pale", "burritoeat", "musheat", "vine", "noalco" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("287", 2, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("288", 2, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("289", 2, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("290", 2, 5));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("291", 2, 6));
                // Three duties, one more than Kapolei, Albuquerque and Chicago.
                ld.endCityAfterDuties = 3;
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                ld.reportTimesMin = 25;
                ld.reportTimesMax = 40;
                ld.endCityAfterDuties = 3;
            }


            // Logs an EventLog with ID event_sf and a second argument of 0. It sits outside the
            // branch, so both modes get it.
            ld.eventsLog.Add(new EventLog("event_sf", 0));

            ld.endConditions = new ScenarioEndConditions();
            // These strings match the conversation IDs added above.
            ld.endConditions.necessaryCalls.Add("287");
            ld.endConditions.necessaryCalls.Add("288");
            ld.endConditions.necessaryCalls.Add("289");
            ld.endConditions.necessaryCalls.Add("290");
            ld.endConditions.necessaryCalls.Add("291");
            // Set to 3 against the five IDs listed above.
            ld.endConditions.requiredCallsNumber = 3;

            // 330, up from Chicago's 250.
            ld.endConditions.reputationBorder = 330;

            // Two bought vehicles, a medical transport and a fire van.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medtrans"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_firevan"]);

            // Five spare items: one rifle, one vest, two first-aid kits and one tech tools set.
            // There is no pistol, unlike the earlier builders.
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_firstmedkit")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_firstmedkit")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_techtools")));

            makeInfrastructure(ld);


            // Only two spare staff, both Firemen.
            ld.unassignedPoliceman.Add(new Fireman());
            ld.unassignedPoliceman.Add(new Fireman());

            // 2000, the same start as Albuquerque and Chicago.
            ld.cash = 2000;

            // Fourteen squads, including a fire helicopter next to the medical one.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);
            generateRandomSquad(ld, "ve_fireheli", 2);


            ld.buyableVehicle.Add("ve_firevan");

            // e_terminal becomes buyable here. Kapolei, Albuquerque and Chicago do not offer it.
            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");

            // The shop adds the police helicopter and fire helicopter over Chicago's list.
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");

            // Recruits lean to fire: 2 Policemen, 2 Medics and 5 Firemen, nine in all.
            for (int i = 0; i < 2; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 2; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 5; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // Adds rep_gang_war and rep_bank_robbery to Chicago's set. Several values rise by one,
            // such as rep_rape and rep_suecide_attemp from 2 to 3.
            ld.reportsNullPopulatities = true;
            ld.setReportPopularity("rep_bombing_threat", 1);
            ld.setReportPopularity("rep_rape", 3);
            ld.setReportPopularity("rep_gang_war", 1);
            ld.setReportPopularity("rep_suecide_attemp", 3);
            ld.setReportPopularity("rep_desperate", 1);
            ld.setReportPopularity("rep_known_terrorist", 1);
            ld.setReportPopularity("rep_prison_escape", 1);
            ld.setReportPopularity("rep_assault", 1);
            ld.setReportPopularity("rep_bank_robbery", 1);
            ld.setReportPopularity("rep_fight", 3);
            ld.setReportPopularity("rep_vandals", 5);
            ld.setReportPopularity("rep_carblock", 10);
            ld.setReportPopularity("rep_house_invade", 10);
            ld.setReportPopularity("rep_gun_raid", 2);
            ld.setReportPopularity("rep_family_abuse", 5);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 5);
            ld.setReportPopularity("rep_firehouse", 2);
            ld.setReportPopularity("rep_firebuilding", 20);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 3);
            ld.setReportPopularity("rep_caraccident", 3);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 5);
            ld.setReportPopularity("rep_pickpocket", 10);
            ld.setReportPopularity("rep_car_steal", 10);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 5);
            ld.setReportPopularity("rep_mad_driver", 3);
            ld.setReportPopularity("rep_beating", 10);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 15);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 20);
            ld.setReportPopularity("rep_loud_party", 10);
            ld.setReportPopularity("rep_drinking_in_public", 10);

            // Returned without the search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// New York setup. It has reputationBorder 380, two bought vehicles, eight spare items
        /// including a shotgun and two terminals, five spare staff, 20000 cash and sixteen squads
        /// with police and medical helicopters. It sets report popularities without assigning
        /// reportsNullPopulatities and without the search-tutorial reset.
        /// </summary>
        public static LevelData generateNewYork()
        {
            LevelData ld = new LevelData();


            // Daily routine has six named calls with calls 30–40 and reports 20–30. The other mode
            // has ten specs with calls 88–93, reports 22–33 and endCityAfterDuties 2.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("own24", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("102", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny1", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny3", 1, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny2", 2, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("82a", 2, 4));
                ld.callTimesMin = 30;
                ld.callTimesMax = 40;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 30;
            }
            else
            {
                // Named calls here are interleaved with gen entries whose key lists differ from
                // the same IDs in other cities.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen12", 0, 0, new List<string> { "child", "buttcall", "emptymed" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("102", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("107", 0, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny1", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13_2", 0, 4, new List<string> { "breathyes", "drunkyes", "blockn", "breathsmell", "breathy", "cpryes", "askhelpy1", "instrno", "27" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny3", 1, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("82a", 1, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 2, new List<string> { "now", "hours", "docpain" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("ny2", 1, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen18", 1, 4, new List<string> { "2", "3", "party", "fight", "students", "idk" }));
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                ld.reportTimesMin = 22;
                ld.reportTimesMax = 33;
                ld.endCityAfterDuties = 2;
            }



            ld.endConditions = new ScenarioEndConditions();
            // 380, up from San Francisco's 330.
            ld.endConditions.reputationBorder = 380;

            // Bought vehicles are a police van and a medical van.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medvan"]);

            // Eight spare items: a pistol, two rifles, a shotgun, two vests and two terminals. No
            // first-aid kit or tech tools are given, though both are buyable below.
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            // Five spare staff: three Policemen, a Medic and a Fireman.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            // 20000, ten times the Albuquerque, Chicago and San Francisco starts.
            ld.cash = 20000;

            // Sixteen squads: six police including a helicopter, six medical including a
            // helicopter, three fire trucks and a tech truck.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            // Nine vehicle keys with no helicopter among them, even though police and medical
            // helicopters are fielded as squads above.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");


            // Nine recruits, three per class.
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // reportsNullPopulatities is not assigned in this builder. The table adds
            // rep_terrorist_threat, rep_druglord_base and rep_kidnap over San Francisco's set.
            ld.setReportPopularity("rep_terrorist_threat", 3);
            ld.setReportPopularity("rep_bombing_threat", 2);
            ld.setReportPopularity("rep_rape", 5);
            ld.setReportPopularity("rep_gang_war", 2);
            ld.setReportPopularity("rep_druglord_base", 1);
            ld.setReportPopularity("rep_suecide_attemp", 2);
            ld.setReportPopularity("rep_desperate", 1);
            ld.setReportPopularity("rep_known_terrorist", 1);
            ld.setReportPopularity("rep_kidnap", 1);
            ld.setReportPopularity("rep_prison_escape", 1);
            ld.setReportPopularity("rep_assault", 1);
            ld.setReportPopularity("rep_bank_robbery", 1);
            ld.setReportPopularity("rep_fight", 5);
            ld.setReportPopularity("rep_vandals", 5);
            ld.setReportPopularity("rep_mafia", 1);
            ld.setReportPopularity("rep_carblock", 10);
            ld.setReportPopularity("rep_house_invade", 10);
            ld.setReportPopularity("rep_gun_raid", 2);
            ld.setReportPopularity("rep_family_abuse", 5);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 5);
            ld.setReportPopularity("rep_firehouse", 2);
            ld.setReportPopularity("rep_firebuilding", 20);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 3);
            ld.setReportPopularity("rep_caraccident", 3);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 5);
            ld.setReportPopularity("rep_pickpocket", 10);
            ld.setReportPopularity("rep_car_steal", 10);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 5);
            ld.setReportPopularity("rep_mad_driver", 3);
            ld.setReportPopularity("rep_beating", 10);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 15);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 20);
            ld.setReportPopularity("rep_loud_party", 10);
            ld.setReportPopularity("rep_drinking_in_public", 10);

            // Returned without the search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// Washington setup. It reuses New York's spare equipment, spare staff, cash and squad
        /// list. It raises reputationBorder to 500, the highest any builder sets, and logs
        /// event_wa. It buys three vehicles and sets endCityAfterDuties 4, the highest value here.
        /// No report popularities are set in this builder.
        /// </summary>
        public static LevelData generateWashington()
        {
            // Writes the builder name to the Unity console as a warning each time it runs.
            Debug.LogWarning("generateWashington");
            LevelData ld = new LevelData();


            // Daily routine uses calls 25–35 and reports 10–30, the lowest daily minimums among
            // the builders that set them.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa3", 0, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa1", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("steve", 1, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa2", 2, 3));
                ld.callTimesMin = 25;
                ld.callTimesMax = 35;
                ld.reportTimesMin = 10;
                ld.reportTimesMax = 30;
            }
            else
            {
                // Fifteen specs outside daily routine. Several gen IDs recur with different key
                // lists, such as gen16 at (1,0) with three keys and at (2,1) with six.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa3", 0, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10_3", 0, 1, new List<string> { "wheny", "injured1", "injured2", "carsno", "cars1", "whoi", "whoother" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11_2", 0, 2, new List<string> { "2", "whenm", "whenh", "injured1", "injured2", "finea", "way" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen13_2", 0, 3, new List<string> { "faintno", "breathno", "drunkyes", "breathsmell", "breathno" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen14", 0, 4, new List<string> { "w1", "w3" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 1, 0, new List<string> { "now", "idk", "gta" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 1, 1, new List<string> { "2b", "garbage", "garage", "burnout", "cause1", "teens" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa1", 1, 2));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen19", 1, 3, new List<string> { "weeks", "headache", "othersym", "noeat", "burritoeat" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("steve", 1, 4));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen20_2", 2, 0, new List<string> { "room", "garage", "2b" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen16", 2, 1, new List<string> { "now", "ok", "ok2", "gta", "parking", "hour" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen10", 2, 2, new List<string> { "whenm", "whenh", "injured1", "injured2" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("wa2", 2, 3));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen22", 1, 3, new List<string> { "2", "2b", "side", "mall", "illegal", "blocking", "myspot", "nospace", "privat" }));
                ld.callTimesMin = 88;
                ld.callTimesMax = 93;
                ld.reportTimesMin = 10;
                ld.reportTimesMax = 28;
                // Four duties, the most of any builder.
                ld.endCityAfterDuties = 4;
            }


            // event_wa is logged in both modes.
            ld.eventsLog.Add(new EventLog("event_wa", 0));

            ld.endConditions = new ScenarioEndConditions();
            ld.endConditions.reputationBorder = 500;

            // Three bought vehicles: a police van, a medical car and a tech truck. Anchorage,
            // Detroit and Boston buy the same three.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medcar"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_techtruck"]);

            // The same eight spare items as New York, Miami, Anchorage, Detroit and Boston.
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            // Five spare staff, matching New York.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 20000;

            // The same sixteen squads as New York, in the same order.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            // Twelve vehicle keys, including the police, medical and fire helicopters.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");


            // Nine recruits, three per class.
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // Returned with no setReportPopularity calls and no search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// Miami setup, reached only with ELM content. It adds no conversation specs in either
        /// mode, logs event_concert and uses a long 135–170 call window. It opens its fleet with
        /// the createMiamiVice squad and ends with a report table that includes six IDs no other
        /// builder sets, followed by resetSearchReportsPopularity.
        /// </summary>
        public static LevelData generateMiami()
        {
            Debug.LogWarning("generateMiami");
            LevelData ld = new LevelData();


            // The daily-routine branch is empty. Only the other mode sets endCityAfterDuties (2),
            // and all timing below is shared by both modes.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {

            }
            else
            {
                ld.endCityAfterDuties = 2;
            }
            // Calls 135–170 and reports 25–40 in both modes.
            ld.callTimesMin = 135;
            ld.callTimesMax = 170;
            ld.reportTimesMin = 25;
            ld.reportTimesMax = 40;

            // event_concert is logged in both modes.
            ld.eventsLog.Add(new EventLog("event_concert", 0));

            ld.endConditions = new ScenarioEndConditions();
            // 150, lower than every other fixed city except Kapolei's 100.
            ld.endConditions.reputationBorder = 150;

            // Bought vehicles are a police van, a medical car and a fire truck.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medcar"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_firetruck"]);

            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            // Five spare staff, matching New York and Washington.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 20000;

            // createMiamiVice runs before the regular squads, so its speedcar squad is the first
            // one created on this LevelData.
            createMiamiVice(ld);
            // Eleven regular squads follow, twelve in total.
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            // Twelve vehicle keys, the same list as Washington.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");


            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // reportsNullPopulatities is not assigned here. The values mostly follow Kapolei's
            // table, with higher rep_loud_party (14) and rep_drinking_in_public (15).
            ld.setReportPopularity("rep_rape", 4);
            ld.setReportPopularity("rep_suecide_attemp", 1);
            ld.setReportPopularity("rep_vandals", 6);
            ld.setReportPopularity("rep_carblock", 8);
            ld.setReportPopularity("rep_house_invade", 5);
            ld.setReportPopularity("rep_gun_raid", 2);
            ld.setReportPopularity("rep_family_abuse", 3);
            ld.setReportPopularity("rep_cut", 10);
            ld.setReportPopularity("rep_heart", 10);
            ld.setReportPopularity("rep_epilepsy", 10);
            ld.setReportPopularity("rep_birth", 10);
            ld.setReportPopularity("rep_drunkdriver", 5);
            ld.setReportPopularity("rep_pedehit", 3);
            ld.setReportPopularity("rep_firehouse", 2);
            ld.setReportPopularity("rep_firebuilding", 2);
            ld.setReportPopularity("rep_cat", 10);
            ld.setReportPopularity("rep_tree", 4);
            ld.setReportPopularity("rep_caraccident", 2);
            ld.setReportPopularity("rep_elevator", 5);
            ld.setReportPopularity("rep_electric", 10);
            ld.setReportPopularity("rep_chemical", 4);
            ld.setReportPopularity("rep_pickpocket", 7);
            ld.setReportPopularity("rep_car_steal", 6);
            ld.setReportPopularity("rep_car_bump", 10);
            ld.setReportPopularity("rep_drunken_driver", 5);
            
            ld.setReportPopularity("rep_mad_driver", 2);
            ld.setReportPopularity("rep_beating", 2);
            ld.setReportPopularity("rep_biting", 5);
            ld.setReportPopularity("rep_drug_dealer", 5);
            ld.setReportPopularity("rep_drug_smuggling", 1);
            ld.setReportPopularity("rep_broken", 10);
            ld.setReportPopularity("rep_intoxication", 5);
            ld.setReportPopularity("rep_uncons", 7);
            ld.setReportPopularity("rep_unconsu", 5);
            ld.setReportPopularity("rep_amputation", 3);
            ld.setReportPopularity("rep_red_light", 13);
            ld.setReportPopularity("rep_car_accident", 2);
            ld.setReportPopularity("rep_drug_usage", 5);
            ld.setReportPopularity("rep_twist", 5);
            ld.setReportPopularity("rep_overuse", 5);
            ld.setReportPopularity("rep_trashfire", 5);
            ld.setReportPopularity("rep_speeding", 18);
            ld.setReportPopularity("rep_loud_party", 14);
            ld.setReportPopularity("rep_drinking_in_public", 15);
            // rep_panic through rep_pole are set by no other builder.
            ld.setReportPopularity("rep_panic", 4);
            ld.setReportPopularity("rep_smashed", 3);
            ld.setReportPopularity("rep_psex", 2);
            ld.setReportPopularity("rep_lying", 4);
            ld.setReportPopularity("rep_notickets", 2);
            ld.setReportPopularity("rep_pole", 1);
            // Called after the last popularity call, so the tutorial zeros are written last.
            resetSearchReportsPopularity(ld);
            return ld;
        }

        /// <summary>
        /// Anchorage setup, reached with SaR content. It uses three search-style calls,
        /// event_blizzard and reputationBorder 220. Its squads use keys no other builder fields
        /// (ve_policevan, ve_searchheli, ve_quad), and its report table has ten IDs set nowhere
        /// else. It does not call resetSearchReportsPopularity.
        /// </summary>
        public static LevelData generateAnchorage()
        {
            Debug.LogWarning("generateAnchorage");
            LevelData ld = new LevelData();


            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                // Daily routine adds the same three IDs at the same pairs as the other mode but
                // without gensearch's key list. It uses calls 35–75 and reports 30–50.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gensearch", 0, 0));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("rapecall", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11search", 0, 2));
                ld.callTimesMin = 35;
                ld.callTimesMax = 75;
                ld.reportTimesMin = 30;
                ld.reportTimesMax = 50;
            }
            else
            {
                // gensearch gets its two-key list only in this branch.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gensearch", 0, 0, new List<string> { "person", "dog" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("rapecall", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen11search", 0, 2));
                // The long 135–170 call window matches Miami and Boston. Reports are 20–30 and
                // endCityAfterDuties is 3.
                ld.callTimesMin = 135;
                ld.callTimesMax = 170;
                ld.reportTimesMin = 20;
                ld.reportTimesMax = 30;
                ld.endCityAfterDuties = 3;
            }

            // event_blizzard is logged in both modes.
            ld.eventsLog.Add(new EventLog("event_blizzard", 0));

            ld.endConditions = new ScenarioEndConditions();
            // 220, between Miami's 150 and Detroit's 300.
            ld.endConditions.reputationBorder = 220;

            // Same three bought vehicles as Washington.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medcar"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_techtruck"]);

            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 20000;

            // Two police cars, two ve_policevan squads and a ve_searchheli. The member class for
            // each still comes from the type field stored with that vehicle type.
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_policevan", 2);
            generateRandomSquad(ld, "ve_policevan", 2);
            generateRandomSquad(ld, "ve_searchheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firevan", 2);

            // Seventeen squads in all, counting two fire vans and this single quad.
            generateRandomSquad(ld, "ve_quad", 2);

            generateRandomSquad(ld, "ve_firevan", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            // The shop list does not include ve_policevan, ve_searchheli or ve_quad, the keys used
            // only for squads above.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");

            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // Only these ten report popularities are set. No search-tutorial reset runs
            // afterwards, so none of them is zeroed on that account.
            ld.setReportPopularity("rep_missingchild", 5);
            ld.setReportPopularity("rep_takenchild", 3);
            ld.setReportPopularity("rep_missingold", 4);
            ld.setReportPopularity("rep_missinschizo", 4);
            ld.setReportPopularity("rep_hiddencriminal", 5);
            ld.setReportPopularity("rep_leftincident", 6);
            ld.setReportPopularity("rep_vip", 5);
            ld.setReportPopularity("rep_vip2", 2);
            ld.setReportPopularity("rep_smokeinarea", 2);
            ld.setReportPopularity("rep_nopowerarea", 5);


            // Returned without the search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// Detroit setup, reached with SaR content. It has four conversation specs outside daily
        /// routine and two inside it, event_bigfire and reputationBorder 300. It fields seventeen
        /// squads including a fire helicopter and sets no report popularities.
        /// </summary>
        public static LevelData generateDetroit()
        {
            Debug.LogWarning("generateDetroit");
            LevelData ld = new LevelData();


            // Daily routine reuses gensearch and genhomeless at (0,1) and (0,3), with no key
            // lists.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gensearch", 0, 1));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("genhomeless", 0, 3));
            }
            else
            {
                // Outside daily routine genhomeless moves to (0,0) with an eight-key list, and
                // gensearch keeps (0,1) but gains four keys.
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("genhomeless", 0, 0, new List<string> { "introb", "introc", "agressivehom", "lay", "bar", "uncon", "drunk", "sleep" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gensearch", 0, 1, new List<string> { "napped", "baby", "hubby", "grandma" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("anch2truck", 0, 2, new List<string> { "adress", "nosign", "desc1", "desc2", "check" }));
                ld.scenarioConversations.conversationsSpec.Add(new ConversationSpec("gen18", 0, 3, new List<string> { "1", "2", "3", "party", "noises", "family", "idk" }));
                // Two duties, set only outside daily routine.
                ld.endCityAfterDuties = 2;
            }
            // Timing sits outside the branch: calls 88–93 and reports 20–40 in both modes.
            ld.callTimesMin = 88;
            ld.callTimesMax = 93;
            ld.reportTimesMin = 20;
            ld.reportTimesMax = 40;

            // event_bigfire is logged in both modes.
            ld.eventsLog.Add(new EventLog("event_bigfire", 0));

            ld.endConditions = new ScenarioEndConditions();
            ld.endConditions.reputationBorder = 300;

            // Same three bought vehicles as Washington and Anchorage.
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medcar"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_techtruck"]);

            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 20000;

            // The same first sixteen squads as Washington, plus a fire helicopter, seventeen in
            // total.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);
            generateRandomSquad(ld, "ve_fireheli", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            // Twelve vehicle keys, the same list as Washington and Miami.
            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");

            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }


            // Returned with no report popularities and no search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// Boston setup, reached with ELM content. It has no conversation specs, logs event_riot
        /// and sets reputationBorder 400. It fields the largest fleet here, eighteen squads
        /// including a ve_prisont, and has four unassigned Policemen, more than any other builder.
        /// </summary>
        public static LevelData generateBoston()
        {
            Debug.LogWarning("generateBoston");
            LevelData ld = new LevelData();

            // The daily branch is empty. endCityAfterDuties is 3 only in the other mode.
            if (LevelData.careerMode == CareerModes.DAILYROUTINE)
            {

            }
            else
            {
                ld.endCityAfterDuties = 3;
            }

            // Calls 135–170 and reports 20–30 in both modes.
            ld.callTimesMin = 135;
            ld.callTimesMax = 170;
            ld.reportTimesMin = 20;
            ld.reportTimesMax = 30;

            // event_riot is logged in both modes.
            ld.eventsLog.Add(new EventLog("event_riot", 0));

            ld.endConditions = new ScenarioEndConditions();
            // 400, second only to Washington's 500.
            ld.endConditions.reputationBorder = 400;

            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_polvan"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_medcar"]);
            ld.buyVehicle(Call911.General.Singleton<GameContent>.instance.allTypeVehicle["ve_techtruck"]);

            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_pistol")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_rifle")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_shotgun")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_vest")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));
            ld.unassignedEquipent.Add(new EquipmentInstance(Call911.General.Singleton<GameContent>.instance.getEquipmentTypeById("e_terminal")));

            makeInfrastructure(ld);

            // Six spare staff: four Policemen, one Medic and one Fireman.
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Policeman());
            ld.unassignedPoliceman.Add(new Medic());
            ld.unassignedPoliceman.Add(new Fireman());

            ld.cash = 20000;

            // Eight police-side squads including a ve_prisont, six medical, and three fire trucks
            // with a tech truck, eighteen in all.
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polbike", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_polvan", 2);
            generateRandomSquad(ld, "ve_prisont", 2);
            generateRandomSquad(ld, "ve_polheli", 2);

            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medtrans", 2);
            generateRandomSquad(ld, "ve_medheli", 2);

            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_firetruck", 2);
            generateRandomSquad(ld, "ve_techtruck", 2);


            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_techtools");


            ld.buyableVehicle.Add("ve_polvan");
            ld.buyableVehicle.Add("ve_polcar");
            ld.buyableVehicle.Add("ve_polbike");
            ld.buyableVehicle.Add("ve_polheli");
            ld.buyableVehicle.Add("ve_medcar");
            ld.buyableVehicle.Add("ve_medvan");
            ld.buyableVehicle.Add("ve_medtrans");
            ld.buyableVehicle.Add("ve_medheli");
            ld.buyableVehicle.Add("ve_techtruck");
            ld.buyableVehicle.Add("ve_firetruck");
            ld.buyableVehicle.Add("ve_firevan");
            ld.buyableVehicle.Add("ve_fireheli");

            // Six Policemen, three Medics and three Firemen, twelve recruits in all.
            for (int i = 0; i < 6; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < 3; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }

            // Returned with no report popularities and no search-tutorial reset.
            return ld;
        }

        /// <summary>
        /// Builds a LevelData for any case the fixed builders do not cover, scaling it by the city
        /// level from cityData. The squad list grows at levels 2 through 5 and spare staff rise to
        /// three per class. Cash, baseIncome and recruits grow linearly, and the call and report
        /// windows shrink. It marks conversations as hardcoded and adds a special squad for two
        /// particular city IDs, or the createMiamiVice squad for two others when ELM is owned. It
        /// offers every vehicle type with an empty dlc field and sets no end conditions and no
        /// report popularities.
        /// </summary>
        public static LevelData generateDefaultData()
        {
            Debug.Log("generateTestData");
            // Read once. Every scaled quantity below uses this value, so a level change after this
            // point does not affect the LevelData being built.
            int cityLevel = Call911.Managers.GameManager.instance.cityData.getCityLevel();

            LevelData ld = new LevelData();
            ld.scenarioConversations = new ScenarioConversations();
            // This is the only conversation setting made here. No ConversationSpec is added.
            ld.scenarioConversations.useHardcodedCalls = true;

            // For either of these two IDs, a bicycle squad is built and cut down to one customised
            // member. The two IDs differ only in the display name given.
            if (Preferences.cityID == "31888577" || Preferences.cityID == "842246041")
            {
                // The squad is returned so its first member can be overwritten: photo, rank 6,
                // hatNo 0, drivingSkill 3, experience 6500 and no equipment1.
                PoliceSquad squad = generateRandomSquad(ld, "ve_bicycle", 2);
                squad.members[0].appearance.photo = "Photos/_FatherMateusz";
                squad.members[0].appearance.rank = 6;
                squad.members[0].appearance.hatNo = 0;
                squad.members[0].drivingSkill = 3f;
                // Clears any equipment generateRandomSquad put in the first slot, whichever branch
                // supplied it.
                squad.members[0].equipment1 = null;
                squad.members[0].experience = 6500;
                squad.members[0].appearance.name = "Mateusz Ojciec";
                // The second ID keeps every setting above and only replaces the name.
                if (Preferences.cityID == "842246041")
                {
                    squad.members[0].appearance.name = "Matteo Don";
                }
                // Removing index 1 needs the bicycle type to seat at least two members. Afterwards
                // the squad holds only the customised first member.
                squad.members.RemoveAt(1);
            }
            else if (Call911.General.Singleton<GameContent>.instance.hasDLCELM())
            {
                // Reached only when neither special ID matched and ELM content is owned. Either of
                // these two IDs gets the createMiamiVice squad ahead of the regular fleet.
                if (Preferences.cityID == "campaign_miami" || Preferences.cityID == "154158458")
                {
                    createMiamiVice(ld);
                }
            }

            // Level gates: level 1 gives six squads (two police cars, two medical vans, a fire
            // truck and a tech truck), level 2 gives seven, level 3 gives ten, level 4 gives
            // thirteen, and level 5 or above gives sixteen. These counts exclude any special squad
            // added above.
            if (cityLevel >= 3)
            {
                generateRandomSquad(ld, "ve_polbike", 2);
            }
            generateRandomSquad(ld, "ve_polcar", 2);
            generateRandomSquad(ld, "ve_polcar", 2);
            if (cityLevel >= 2)
            {
                generateRandomSquad(ld, "ve_polvan", 2);
            }
            if (cityLevel >= 4)
            {
                generateRandomSquad(ld, "ve_polvan", 2);
            }
            if (cityLevel >= 5)
            {
                generateRandomSquad(ld, "ve_polheli", 2);
            }


            generateRandomSquad(ld, "ve_medvan", 2);
            generateRandomSquad(ld, "ve_medvan", 2);
            if (cityLevel >= 3)
            {
                generateRandomSquad(ld, "ve_medvan", 2);
            }
            if (cityLevel >= 5)
            {
                generateRandomSquad(ld, "ve_medvan", 2);
            }
            // The medical helicopter comes at level 4, one level before the fourth medical van.
            if (cityLevel >= 4)
            {
                generateRandomSquad(ld, "ve_medheli", 2);
            }


            generateRandomSquad(ld, "ve_firetruck", 2);
            if (cityLevel >= 3)
            {
                generateRandomSquad(ld, "ve_firetruck", 2);
            }
            if (cityLevel >= 4)
            {
                generateRandomSquad(ld, "ve_firetruck", 2);
            }
            // The level-5 tech truck is an extra; the one just below is added at every level.
            if (cityLevel >= 5)
            {
                generateRandomSquad(ld, "ve_techtruck", 2);
            }
            generateRandomSquad(ld, "ve_techtruck", 2);

            // Buildings are added after the squads, as in Kapolei.
            makeInfrastructure(ld);

            // Each class gets the smaller of cityLevel and 3. Level 1 gives 3 spare staff in
            // total, level 2 gives 6, and level 3 or above gives 9.
            for (int i = 0; i < cityLevel && i < 3; i++)
            {
                ld.unassignedPoliceman.Add(new Policeman());
            }
            for (int i = 0; i < cityLevel && i < 3; i++)
            {
                ld.unassignedPoliceman.Add(new Medic());
            }
            for (int i = 0; i < cityLevel && i < 3; i++)
            {
                ld.unassignedPoliceman.Add(new Fireman());
            }

            // Level 1 gives cash 7000 and baseIncome 4000. Level 3 gives 11000 and 6000. Level 5
            // gives 15000 and 8000.
            ld.cash = 5000 + cityLevel * 2000;
            ld.baseIncome = 3000 + cityLevel * 1000;
            // cityLevel recruits per class with no cap, so level 4 gives 12 recruits in total.
            for (int i = 0; i < cityLevel; i++)
            {
                ld.recruitablePoliceman.Add(new Policeman());
            }
            for (int i = 0; i < cityLevel; i++)
            {
                ld.recruitablePoliceman.Add(new Medic());
            }
            for (int i = 0; i < cityLevel; i++)
            {
                ld.recruitablePoliceman.Add(new Fireman());
            }


            // Six equipment keys, the same set the later fixed builders offer.
            ld.buyableEquipent.Add("e_pistol");
            ld.buyableEquipent.Add("e_rifle");
            ld.buyableEquipent.Add("e_vest");
            ld.buyableEquipent.Add("e_firstmedkit");
            ld.buyableEquipent.Add("e_terminal");
            ld.buyableEquipent.Add("e_techtools");


            // Buyable vehicles come from the whole catalogue, not from a fixed list. Every type
            // key whose dlc field equals string.Empty is added, and DLC-tagged types are left out.
            foreach (string key in Call911.General.Singleton<GameContent>.instance.allTypeVehicle.Keys)
            {
                if (Call911.General.Singleton<GameContent>.instance.allTypeVehicle[key].dlc == string.Empty)
                {
                    ld.buyableVehicle.Add(key);
                }
            }

            // The windows shrink with level. Level 1 gives calls 60–120 and reports 30–60. Level 3
            // gives calls 56–110 and reports 20–46. Level 5 gives calls 52–100 and reports 10–32.
            ld.callTimesMin = 60 - (cityLevel - 1) * 2;
            ld.callTimesMax = 120 - (cityLevel - 1) * 5;
            ld.reportTimesMin = 30 - (cityLevel - 1) * 5;
            ld.reportTimesMax = 60 - (cityLevel - 1) * 7;

            return ld;
        }

        /// <summary>
        /// Adds one ve_speedcar squad and overwrites both of its members with fixed photos, names,
        /// rank 6, hatNo 0, experience 6500, drivingSkill 1 and marksmanship 1. It is called from
        /// generateMiami and from generateDefaultData. It indexes members[0] and members[1], so the
        /// speedcar type must seat at least two members.
        /// </summary>
        private static void createMiamiVice(LevelData ld)
        {
            // Built with maxMembers 2, so the two indexed members are the only ones the squad can
            // have.
            PoliceSquad squad = generateRandomSquad(ld, "ve_speedcar", 2);
            squad.members[0].appearance.photo = "Photos/_MiamiVice_01";
            squad.members[0].appearance.rank = 6;
            squad.members[0].appearance.hatNo = 0;
            squad.members[0].experience = 6500;
            squad.members[0].appearance.name = "James Crockett";
            squad.members[0].drivingSkill = 1f;
            // Marksmanship is set on the member's fighter object, not on the member itself.
            squad.members[0].fighter.marksmanship = 1f;
            // The second member gets the same rank, hat, experience and skill values as the first;
            // only the photo and name differ.
            squad.members[1].appearance.photo = "Photos/_MiamiVice_02";
            squad.members[1].appearance.rank = 6;
            squad.members[1].appearance.hatNo = 0;
            squad.members[1].experience = 6500;
            squad.members[1].appearance.name = "Ricardo Tubbs";
            squad.members[1].drivingSkill = 1f;
            squad.members[1].fighter.marksmanship = 1f;
        }

        /// <summary>
        /// While the search tutorial is not completed, sets popularity 0 on ld for every report
        /// type in GameManager's reportGenerator whose type is "search". Once the tutorial is
        /// completed it leaves ld untouched. Callers run it after their own setReportPopularity
        /// calls so these zeros are the last values written.
        /// </summary>
        private static void resetSearchReportsPopularity(LevelData ld)
        {
            if (!Preferences.searchTutorialCompleted)
            {
                // Walks the values of the generator's reportTypes by hand with an enumerator.
                // Every report type is visited, but only the matching ones change ld.
                IEnumerator<ReportType> enumerator = Call911.General.Singleton<Call911.Managers.GameManager>.instance.reportGenerator.reportTypes.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ReportType reportType = enumerator.Current;
                    // Exact, case-sensitive string comparison on the report type's type field.
                    if (reportType.type == "search")
                    {
                        // The key written is the report type's id, the same kind of ID string the
                        // builders pass to setReportPopularity. A later call with the same id in a
                        // builder would write after this zero.
                        ld.setReportPopularity(reportType.id,0);
                    }
                }
            }
        }
    }
}
