/*
 * Runs the DLC-gated reinforcement tab of the units panel: it builds one clickable panel per
 * purchasable vehicle type, lets the player pick one, then, once the right mouse button is
 * released, charges its price and spawns a new squad. Start wires the header click and the
 * reinforcement button to changeTabState, which swaps the visible tab and slides the shared
 * TabScrollController window to fit the new content height. A pick is held in
 * linkedReinforcementID until startSpawnReinforcement copies and clears it and then runs
 * spawnReinforcement. Cash changes re-run the affordability check, so panels grey out or come
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Call911.GameLogic;
using System.Collections.Generic;
using Call911.Assets;
using Call911.General;
using Call911.Managers;
using Call911.Police;
using System;
using Unitycoding.UIWidgets;

namespace Call911.GUI
{
    public class UnitsTab : Singleton<UnitsTab>
    {
        internal TabScrollController tabController;
        public Button reinforcementButton;
        public GameObject activeTab;
        public GameObject unitTab;
        public GameObject reinforcementsTab;
        /// <summary>
        /// Vehicle type ID picked in the panel and not yet spawned; null or empty means nothing is
        /// pending.
        /// </summary>
        public string linkedReinforcementID;
        /// <summary>
        /// Catalog of vehicle types unlocked by the owned DLC, filled once by
        /// generateReinforcements and kept through clearReinforcements.
        /// </summary>
        private List<PoliceVehicleType> reinforcementList = new List<PoliceVehicleType>();
        /// <summary>
        /// Vehicles that currently have a panel, appended in the same step as each panel, so
        /// canAffordForReinforcements pairs entry i with child i of reinforcementContainer.
        /// </summary>
        private List<PoliceVehicleType> activeReinforcements = new List<PoliceVehicleType>();
        /// <summary>
        /// Alert panel's resting position; the next field is the same spot 300 units higher, used
        /// while a reinforcement is selected.
        /// </summary>
        private Vector2 startPopUpPos;
        private Vector2 destPopUpPos;
        /// <summary>
        /// True during the spawn delay in spawnReinforcement; startSpawnReinforcement polls it so a
        /// second spawn waits for the first.
        /// </summary>
        public bool waitingForReinforcement;
        private RectTransform reinforcementContainer;

        /// <summary>
        /// Caches the scroll controller and the reinforcement tab's content transform, which later
        /// methods use as the parent of every reinforcement panel.
        /// </summary>
        protected override void InitializeSingleton()
        {
            tabController = GetComponent<TabScrollController>();
            reinforcementContainer = reinforcementsTab.GetComponent<ScrollRect>().content;
        }

        void Start()
        {
            // Without either DLC the reinforcement button is hidden and the header click only
            // toggles the window.
            if (GameContent.instance.hasDLCELM() || GameContent.instance.hasDLCSaR())
            {
                reinforcementButton.gameObject.SetActive(true);
                tabController.clicker.onClick.AddListener(() =>
                {
                    StartCoroutine(changeTabState(unitTab));
                });
                reinforcementButton.onClick.AddListener(() =>
                {
                    StartCoroutine(changeTabState(reinforcementsTab));
                });
                generateReinforcements();
            }
            else
            {
                reinforcementButton.gameObject.SetActive(false);
                tabController.clicker.onClick.AddListener(tabController.showHide);
            }
            startPopUpPos = PopUpManager.instance.alertPanel.transform.localPosition;
            destPopUpPos = new Vector2(PopUpManager.instance.alertPanel.transform.localPosition.x, PopUpManager.instance.alertPanel.transform.localPosition.y + 300);
        }

        private void generateReinforcements()
        {
            Debug.LogWarning("FILLING REINFORCEMENTS");
            // Guard so repeated calls never add the same types twice; each DLC check below appends
            // its own fixed set of types.
            if (reinforcementList.Count != 0)
            {
                return;
            }
            if (GameContent.instance.hasDLCSpecialResources())
            {
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_polhelibig"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_swatvan"]);
            }
            if (GameContent.instance.hasDLCSaR())
            {
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_searchheli"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_policevan"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_fireplane"]);
            }
            if (GameContent.instance.hasDLCELM())
            {
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_medheli"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_firetruck"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_techtruck"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_polvan"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_polheli"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_fireheli"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_medvan"]);
                reinforcementList.Add(GameContent.instance.allTypeVehicle["ve_armyvan"]);
            }
            Debug.LogWarning("REINFORCEMENTS FILLED " + reinforcementList.Count);
        }
        IEnumerator changeTabState(GameObject tab)
        {
            if (activeTab != tab)
            {
                // The outgoing tab's height has to be read before that tab is deactivated.
                float activeTabHeight = activeTab.GetComponent<ScrollRect>().content.rect.height;
                activeTab.SetActive(false);
                activeTab = tab;
                activeTab.SetActive(true);
                // Waiting for the end of the frame lets the newly activated content be laid out,
                // so the rect height read below is current.
                yield return new WaitForEndOfFrame();
                float targetPosY = tabController.thisWindow.anchoredPosition.y;
                float tabHeight = tab.GetComponent<ScrollRect>().content.rect.height;
                // Read from the old container's parent before container is reassigned on the next
                // line; both heights are then clamped to it.
                float maxHeight = tabController.container.parent.GetComponent<RectTransform>().rect.height;
                tabController.container = activeTab.GetComponent<ScrollRect>().content;
                if (activeTabHeight > maxHeight)
                {
                    activeTabHeight = maxHeight;
                }
                if (tabHeight > maxHeight)
                {
                    tabHeight = maxHeight;
                    tabController.scrollbar.SetActive(true);
                }
                else
                {
                    tabController.scrollbar.SetActive(false);
                }
                // A hidden window is simply opened; an open one slides by the change in height.
                // Example: old height 200, new 350 and max 300 give a new height of 300, so the
                // window moves by +100 on y.
                if (tabController.hidden)
                {
                    tabController.showHide();
                }
                else
                {
                    if (tabController.container.childCount > 0)
                    {
                        tabController.moveTo(new Vector2(tabController.thisWindow.anchoredPosition.x, targetPosY = targetPosY + (tabHeight - activeTabHeight)), tabController.turnOnButton);
                    }
                    else
                    {
                        // An empty tab collapses the window: it moves down by the header height
                        // plus the old tab height and is marked hidden.
                        tabController.moveTo(new Vector2(tabController.thisWindow.anchoredPosition.x, targetPosY = targetPosY - (tabController.headerPanel.rect.height + activeTabHeight)), tabController.turnOnButton);
                        tabController.hidden = true;
                    }
                }
            }
            else
            {
                // Clicking the tab that is already shown toggles the window instead.
                tabController.showHide();
            }
        }

        /// <summary>
        /// Spawns one panel per catalog vehicle, refilling the catalog first if it is empty. Each
        /// panel shows crew seats, carried seats (criminal seats for police types, injured places
        /// otherwise), a price and a tooltip with name and speed, and selects its vehicle when
        /// clicked.
        /// </summary>
        internal void addReinforcementPanels()
        {
            if (reinforcementList.Count == 0)
            {
                Debug.LogWarning("REINFORCEMENTS FILLING AGAIN BECAUSE 0 " + reinforcementList.Count);
                generateReinforcements();
            }
            for (int i = 0; i < reinforcementList.Count; i++)
            {
                // During a blizzard only vehicles with a positive speedModif get a panel;
                // otherwise every catalog vehicle does.
                if (reinforcementList[i].speedModif > 0 || !ScenarioEvent.isBlizzard())
                {
                    GameObject newPanel = PrefabsDatabase.instance.Spawn("ReinforcementPanel");
                    newPanel.transform.SetParent(reinforcementContainer, false);
                    PoliceVehicleType vehicle = reinforcementList[i];
                    int carriedSeats = 0;
                    if (vehicle.type == "police")
                    {
                        carriedSeats = vehicle.criminalsSeats;
                    }
                    else
                    {
                        carriedSeats = vehicle.placesInjuried;
                    }
                    string price;
                    string descText = vehicle.getName() + "\n" + LocalizationEditor.LEManager.Get("management.vehiclelabel.speed").Replace("{1}", vehicle.maxSpeed.ToString());
                    // Army vehicles are priced in reputation and skip the cash check; all other
                    // types show a dollar price and are disabled at once if cash does not cover
                    // it.
                    if (vehicle.type == "army")
                    {
                        price = LocalizationEditor.LEManager.Get("game.duty.statistics.reputation") + vehicle.upkeep;
                        descText += "\n" + LocalizationEditor.LEManager.Get("management.equipment.name.e_rifle") + " x4";
                    }
                    else
                    {
                        price = "$" + vehicle.upkeep;
                        canBuyReinforcement(vehicle, newPanel.transform);
                    }
                    // The index passed is the container's child count, which already includes this
                    // new panel.
                    newPanel.GetComponent<UnitPanel>().setForunit(reinforcementContainer.childCount, vehicle.type, vehicle.iconSprite, null, null, vehicle.teammembersSeats, carriedSeats, price);
                    newPanel.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        selectReinforcement(vehicle.id);
                    });
                    newPanel.GetComponent<TooltipTrigger>().tooltip = descText;
                    activeReinforcements.Add(vehicle);
                }                
            }
        }

        /// <summary>
        /// Stores the choice, shows the matching instruction pop-up raised to the higher position,
        /// makes cancel drop the choice, and clears the selected police team.
        /// </summary>
        private void selectReinforcement(string vehicleID)
        {
            linkedReinforcementID = vehicleID;
            if (vehicleID != "ve_fireplane")
            {
                PopUpManager.instance.showMessage(LocalizationEditor.LEManager.Get("popUp.reinforcements"), false);
            }
            else
            {
                PopUpManager.instance.showMessage(LocalizationEditor.LEManager.Get("popUp.reinforcements.firePlane"), false);
            }
            PopUpManager.instance.alertPanel.transform.localPosition = destPopUpPos;
            PopUpManager.instance.cancelButton.gameObject.SetActive(true);
            // Listeners are removed first so repeated picks never stack several cancel handlers.
            PopUpManager.instance.cancelButton.onClick.RemoveAllListeners();
            PopUpManager.instance.cancelButton.onClick.AddListener(resetSelectedReinforce);
            GameManager.instance.SelectedPoliceTeam = null;
        }

        private void closePopUp()
        {
            PopUpManager.instance.alertPanel.transform.localPosition = startPopUpPos;
            PopUpManager.instance.hidePopUp();
        }

        /// <summary>
        /// Waits for the right mouse button to be released, then consumes the pick; the ID is
        /// copied before resetSelectedReinforce nulls it. Payment happens here, before any spawn
        /// delay. onEndSpawn runs when spawnReinforcement finishes.
        /// </summary>
        public IEnumerator startSpawnReinforcement(Action onEndSpawn, bool interactable = true)
        {
            while (!Input.GetMouseButtonUp(1))
            {
                yield return null;
            }
            string vehicleID = linkedReinforcementID;
            resetSelectedReinforce();
            CityImput.rightClickNum = 0;
            if (!tabController.hidden)
            {
                tabController.showHide();
            }
            payForReinforcement(GameContent.instance.getVehicleTypeById(vehicleID));
            // Queues behind a spawn that is still in its delay.
            while (waitingForReinforcement)
            {
                yield return null;
            }
            yield return StartCoroutine(spawnReinforcement(vehicleID, () => { onEndSpawn(); }, interactable));
        }

        /// <summary>
        /// Spawns only if a ray from the mouse position hits a collider; on a miss nothing is
        /// created and onEnd is not called.
        /// </summary>
        public IEnumerator spawnReinforcement(string vehicleID, Action onEnd, bool interactable)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                double tempLon = 0;
                double tempLat = 0;
                // Prefers the spawn point POI nearest the clicked point; the hit's x and y are
                // converted to lat/lon for the search.
                if (GameManager.instance.cityData.POIs.ContainsKey("spawnpoint") && GameManager.instance.cityData.POIs["spawnpoint"].Count > 0)
                {
                    var nearestSpawnPoint = new NearestPoint(GameManager.instance.VectToLatLon(hit.point.x, hit.point.y), "spawnpoint");
                    tempLat = nearestSpawnPoint.lat;
                    tempLon = nearestSpawnPoint.lon;
                }
                else
                {
                    // With no spawn points the unit starts outside the city's bounds, a tenth of
                    // their size past xmin and ymax. Example: x 0..100 and y 0..50 give londiff 10
                    // and latdiff 5, so lat 55 and lon -10.
                    double londiff = (GameManager.instance.cityData.xmax - GameManager.instance.cityData.xmin) / 10.0;
                    double latdiff = (GameManager.instance.cityData.ymax - GameManager.instance.cityData.ymin) / 10.0;
                    tempLat = GameManager.instance.cityData.ymax + latdiff;
                    tempLon = GameManager.instance.cityData.xmin - londiff;
                }
                waitingForReinforcement = true;
                // In duty mode the spawn waits three seconds of gameplay time while the flag above
                // holds other spawns back.
                if (GameManager.instance.dutyMode)
                {
                    yield return ScenarioEvent.waitByGameplayTime(3f);
                }
                waitingForReinforcement = false;

                var squad = GameManager.instance.levelData.generateUnassignedRandomSquad(vehicleID);
                // Numbered one past the child count of the unit tab's nested list object.
                squad.squadNo = unitTab.transform.GetChild(1).GetChild(0).childCount + 1;
                // The container points at the unit list while the base is created, and is set to
                // the reinforcement list afterwards if the unit tab is not the one shown.
                tabController.container = unitTab.GetComponent<ScrollRect>().content;
                var pbase = GameManager.instance.CreatePoliceBase(squad, interactable, true);
                if (!unitTab.activeSelf)
                {
                    tabController.container = reinforcementContainer;
                }
                showStatusAndFollow(pbase);
                pbase.setLocation(tempLat, tempLon);
                // The new unit stays selected until the end of the frame, then is deselected after
                // onEnd runs and its radio call is made.
                GameManager.instance.gameEvents.RaiseOnPoliceSelect(pbase);

                yield return new WaitForEndOfFrame();

                onEnd();
                pbase.tellOnRadio("reinforcement", 3, true, string.Empty, true);
                GameManager.instance.gameEvents.RaiseOnPoliceSelect(null);

            }
        }

        internal void resetSelectedReinforce()
        {
            closePopUp();
            linkedReinforcementID = null;
        }

        /// <summary>
        /// Army vehicles pass their upkeep to addReputation; other types subtract it from cash and
        /// then re-check which panels the remaining cash still covers.
        /// </summary>
        private void payForReinforcement(PoliceVehicleType veh)
        {
            if (veh.type == "army")
            {
                GameManager.instance.addReputation(veh.upkeep, false);
            }
            else
            {
                GameManager.instance.levelData.addCash(-veh.upkeep);
                canAffordForReinforcements();
            }            
            GameManager.instance.infoPanel.UpdateInfoPanel();
        }

        private void showStatusAndFollow(PoliceBase pb)
        {
            Singleton<CameraWork>.instance.follow(pb.transform, false);
            pb.GetComponent<PoliceVisual>().showStatus(GameManager.instance.allDisplayed);
        }

        /// <summary>
        /// Re-applies canBuyReinforcement to each listed vehicle, pairing entry i with child i of
        /// the container.
        /// </summary>
        internal void canAffordForReinforcements()
        {
            for (int i = 0; i < activeReinforcements.Count; i++)
            {
                // Army panels are priced in reputation, so cash never greys them out.
                if (activeReinforcements[i].type != "army")
                    canBuyReinforcement(activeReinforcements[i], reinforcementContainer.GetChild(i));
            }
        }

        /// <summary>
        /// Greys out and disables a panel whose price exceeds current cash; a price equal to cash
        /// stays buyable. Re-enabling needs the panel to be both greyed and non-interactable, so a
        /// panel in only one of those states is left as it is.
        /// </summary>
        private void canBuyReinforcement(PoliceVehicleType vehicle, Transform panel)
        {
            if (vehicle.upkeep > GameManager.instance.levelData.cash)
            {
                panel.GetComponent<UnitPanel>().inactiveImage.SetActive(true);
                panel.GetComponent<Button>().interactable = false;
            }
            else if (panel.GetComponent<UnitPanel>().inactiveImage.activeSelf && !panel.GetComponent<Button>().interactable)
            {
                panel.GetComponent<UnitPanel>().inactiveImage.SetActive(false);
                panel.GetComponent<Button>().interactable = true;
            }
        }

        /// <summary>
        /// Removes every panel and returns the UI to the unit tab; the catalog stays filled, so a
        /// later addReinforcementPanels reuses it.
        /// </summary>
        internal void clearReinforcements()
        {
            foreach (Transform panel in reinforcementContainer)
            {
                Destroy(panel.gameObject);
            }
            if (reinforcementsTab.activeSelf)
            {
                reinforcementsTab.SetActive(false);
                unitTab.SetActive(true);
            }            
            tabController.container = unitTab.GetComponent<ScrollRect>().content;
            activeTab = unitTab;
            activeReinforcements.Clear();
        }

        /// <summary>
        /// True while a pick is pending.
        /// </summary>
        internal bool checkReinforceHandler()
        {
            return linkedReinforcementID != null && linkedReinforcementID != string.Empty;
        }

        /// <summary>
        /// Every vehicle but the fire plane may be sent, including when nothing is picked. The fire
        /// plane needs a target report whose type has a positive firework value or whose scene has
        /// a megafire element; when refused, the right-click counter is reset.
        /// </summary>
        public bool canSendReinforcement(ReportInstance targetRep = null)
        {
            bool canSpawn = false;
            if (linkedReinforcementID != "ve_fireplane" || (linkedReinforcementID == "ve_fireplane" && targetRep != null && (targetRep.ofType.firework > 0 || targetRep.eventScene.elements.ContainsKey("megafire"))))
            {
                canSpawn = true;
            }
            else
            {
                CityImput.rightClickNum = 0;
            }
            return canSpawn;
        }
    }
}
