namespace Call911.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Call911.Assets;
    using Call911.GameLogic;
    using Call911.General;
    using LocalizationEditor;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The management screen between duties: the cash, the squad cards with their vehicle, crew
    /// rows and equipment, the owned stock (unassigned equipment and crew, buildings) and the
    /// shops. Every object is shown by a DragableTag; dragging a tag lifts its object out of the
    /// level and dropping it puts the object wherever the tag lands, or back where it was.
    /// </summary>
    public class ManagmentManager : Singleton<ManagmentManager>
    {
        public Button cashButton;
        public GameObject SquadList;
        public Transform SquadsGrid;
        public Transform equipmentGrid;
        public Transform staffGrid;
        public Transform infrastructureGrid;
        public Transform vehicleShop;
        public Transform equipmentShop;
        public Transform infrastructureShop;
        public GameObject PolicemanRec;
        public Transform UIRootAssignment;

        /// <summary>
        /// The building last bought; it is being placed while UIRootAssignment is open.
        /// </summary>
        public InfrastructureInst getInfra;

        private Transform liftedFrom;
        private int liftedIndex;
        private GameObject liftedOrigin;

        private LevelData levelData
        {
            get { return GameManager.instance.levelData; }
        }

        protected override void InitializeSingleton()
        {
            addDropSlot<Slot>(equipmentGrid);
            addDropSlot<PolicemanSlotResources>(staffGrid);
        }

        void Start()
        {
            fillScreen(levelData);
            UIRootAssignment.Find("Canvas/ReturnButton").GetComponent<Button>().onClick.AddListener(cancelPlacement);
            UIRootAssignment.Find("Canvas/Auto").GetComponentInChildren<Button>(true).onClick.AddListener(placeInfrastructureRandomly);
            if (levelData.answerCalls)
                StartCoroutine(levelData.scenarioConversations.loadConversationsNew(this));
        }

        /// <summary>
        /// A squad bought by its vehicle (shop, drag or a cancelled sale) gets its card here.
        /// </summary>
        void Update()
        {
            foreach (PoliceSquad squad in levelData.squads)
            {
                if (squad.squadLabel == null)
                    addSquadPanel(squad);
            }
        }

        public void ChangeState()
        {
            gameObject.SetActive(!gameObject.activeSelf);
        }

        public void setCashButton(int cash)
        {
            cashButton.GetComponentInChildren<Text>(true).text = cash + " $";
        }

        /// <summary>
        /// True when the cash covers the price; otherwise the player is told so.
        /// </summary>
        public bool canBuy(GameLogicObject glo)
        {
            if (levelData.cash >= glo.price)
                return true;
            PopUpManager.instance.displayPopUp(LEManager.Get("popup.message.noMoney"), null);
            return false;
        }

        public void subtractAmount(int amount)
        {
            levelData.cash -= amount;
            setCashButton(levelData.cash);
        }

        /// <summary>
        /// The first check of a purchase by drag: the dragged object's price against the cash. A
        /// recruit that can't be paid goes back to the recruits list.
        /// </summary>
        public void confirmPurchase(Action purchase)
        {
            GameLogicObject glo = DragHandeler.instance.tagBeingDragged.gameLogicObject;
            if (canBuy(glo))
                purchase();
            else if (glo is TeamMember)
                returnShopMember(glo);
        }

        /// <summary>
        /// Pays for a shop object dropped on the stock and buys it: a recruit is hired and leaves
        /// the recruits list, equipment goes to the stock, a vehicle makes a new squad.
        /// </summary>
        public void buyByDragToResources(GameLogicObject glo)
        {
            subtractAmount(glo.price);
            glo.buyThisType();
            if (glo is TeamMember)
                Destroy(shopLabelOf(glo).gameObject);
        }

        /// <summary>
        /// A recruit not hired after all gets its tag back in its label.
        /// </summary>
        public void returnShopMember(GameLogicObject glo)
        {
            ShopLabel label = shopLabelOf(glo);
            GameObject tag = createTeamMemberTag(glo as TeamMember);
            tag.GetComponent<DragableTag>().Origin = PolicemanRec;
            tag.transform.SetParent(label.transform.Find("Slot"), false);
        }

        public void fillScreen(LevelData ld)
        {
            clearScreen();
            setCashButton(ld.cash);
            foreach (TeamMember member in ld.unassignedPoliceman.ToList())
                addUnassignedMember(member);
            foreach (EquipmentInstance equipment in ld.unassignedEquipent)
                addEquipmentLabelForTag(equipment);
            foreach (InfrastructureInst building in ld.infrastructure)
                addInfraLabelForTag(CreateInfraTag(building));
            foreach (PoliceSquad squad in ld.squads.ToList())
                addSquadPanel(squad);
            foreach (string id in GameContent.instance.getUnlockedVehicles())
                addShopLabel(vehicleShop, CreateTag(GameContent.instance.getVehicleTypeById(id)).gameObject);
            foreach (string id in GameContent.instance.getUnlockedEquipment())
                addShopLabel(equipmentShop, CreateTag(GameContent.instance.getEquipmentTypeById(id)).gameObject);
            foreach (InfrastructureType type in GameContent.instance.allTypeInfrastructure.Values)
                addShopLabel(infrastructureShop, CreateTag(type).gameObject);
            foreach (TeamMember recruit in ld.recruitablePoliceman)
            {
                GameObject tag = createTeamMemberTag(recruit);
                tag.GetComponent<DragableTag>().Origin = PolicemanRec;
                addShopLabel(PolicemanRec.transform, tag);
            }
        }

        /// <summary>
        /// Empties every list of the screen (the stock's drop slots stay).
        /// </summary>
        public void clearScreen()
        {
            foreach (Transform list in new[] { SquadsGrid, equipmentGrid, staffGrid, infrastructureGrid, vehicleShop, equipmentShop, infrastructureShop, PolicemanRec.transform })
            {
                foreach (Transform child in list)
                {
                    if (child.name == "DropSlot")
                        continue;
                    child.SetParent(null);
                    Destroy(child.gameObject);
                }
            }
        }

        public DragableTag CreateTag(GameLogicObject glo)
        {
            GameObject go = PrefabsDatabase.instance.Spawn("DragableTag");
            go.name = glo is EquipmentType ? ((EquipmentType)glo).id : glo is PoliceVehicleType ? ((PoliceVehicleType)glo).id : glo.ofTypeId;
            go.GetComponent<Image>().sprite = glo.getSprite();
            DragableTag tag = go.GetComponent<DragableTag>();
            tag.gameLogicObject = glo;
            tag.Origin = SquadList;
            return tag;
        }

        public GameObject createTeamMemberTag(TeamMember member)
        {
            GameObject go = PrefabsDatabase.instance.Spawn("DragableTagPoliceman");
            go.name = "DragableTagPoliceman";
            DragableTag tag = go.GetComponent<DragableTag>();
            tag.gameLogicObject = member;
            tag.Origin = SquadList;
            return go;
        }

        public GameObject CreateInfraTag(InfrastructureInst building)
        {
            return CreateTag(building).gameObject;
        }

        public void addInfraLabelForTag(GameObject tag)
        {
            tag.transform.SetParent(infrastructureGrid, false);
        }

        public void addEquipmentLabelForTag(EquipmentInstance equipment)
        {
            CreateTag(equipment).transform.SetParent(equipmentGrid, false);
        }

        /// <summary>
        /// Members waiting for a squad carry no equipment: theirs goes to the stock.
        /// </summary>
        public void addUnassignedMember(TeamMember member)
        {
            removeEquipmentsFromMember(member);
            if (!levelData.unassignedPoliceman.Contains(member))
                levelData.unassignedPoliceman.Add(member);
            createTeamMemberTag(member).transform.SetParent(staffGrid, false);
        }

        public void returnMemberToResources(TeamMember member)
        {
            addUnassignedMember(member);
        }

        public void removeEquipmentsFromMember(TeamMember member)
        {
            foreach (EquipmentInstance equipment in new[] { member.equipment1, member.equipment2 })
            {
                if (equipment == null)
                    continue;
                destroyTagOf(equipment);
                member.unassingEquipmentFromPoliceman(equipment);
                levelData.unassignedEquipent.Add(equipment);
                addEquipmentLabelForTag(equipment);
            }
        }

        /// <summary>
        /// Every squad needs a vehicle, a crew and no more crew than seats; each failing card is
        /// marked red with its reason.
        /// </summary>
        public bool validateTeams()
        {
            if (!Preferences.validateTeams)
                return true;
            bool valid = true;
            foreach (PoliceSquad squad in levelData.squads)
            {
                SquadPanel panel = squad.squadLabel;
                if (squad.vehicles.Count == 0)
                    valid = panel.markRed(LEManager.Get("TeamLabel.Warning.noVehicle"));
                else if (squad.members.Count == 0)
                    valid = panel.markRed(LEManager.Get("TeamLabel.Warning.noMembers"));
                else if (squad.members.Count > squad.getMaxPolicemen())
                    valid = panel.markRed(LEManager.Get("TeamLabel.Warning.tooManyMembers"));
                else
                {
                    panel.unMarkRed();
                    panel.warningMessage.text = string.Empty;
                }
            }
            return valid;
        }

        public void assignVehicleToSquad(DragableTag tag, SquadPanel panel)
        {
            panel.GetComponentInChildren<SlotVehicleSquad>().dropToSlot(tag, tag.gameLogicObject);
        }

        /// <summary>
        /// Shows a crew member of the squad in a row of its own, with the member's equipment.
        /// </summary>
        public void assignTeamMemberToSquad(GameObject tag, Transform policemanLabels, TeamMember member)
        {
            PolicemanPanel row = addMemberRow(policemanLabels);
            tag.transform.SetParent(row.memberSlot.transform, false);
            row.fillFor(member);
            showEquipment(row, member);
        }

        public void spawnMemberSlot(Transform parent, PoliceSquad squad)
        {
            addMemberRow(parent);
        }

        /// <summary>
        /// A removed squad leaves its crew in the stock; its vehicle goes with the card.
        /// </summary>
        public void removeSquad(PoliceSquad squad)
        {
            foreach (TeamMember member in squad.members.ToList())
            {
                member.unassignThis();
                addUnassignedMember(member);
            }
            levelData.squads.Remove(squad);
        }

        /// <summary>
        /// The level's squads follow the order of their cards.
        /// </summary>
        public void setSquadsIndex()
        {
            List<PoliceSquad> ordered = SquadsGrid.GetComponentsInChildren<SquadPanel>().Select(x => x.policeSquad).ToList();
            levelData.squads.Clear();
            levelData.squads.AddRange(ordered);
        }

        public void setInfrastructureToBuy(InfrastructureInst building)
        {
            getInfra = building;
        }

        /// <summary>
        /// Puts the building being placed at a point of the map and goes back to the management
        /// screen.
        /// </summary>
        public void placeInfrastructure(Vector3 point)
        {
            Vector2 lonLat = GameManager.instance.VectToLatLon(point.x, point.y);
            getInfra.lon = lonLat.x;
            getInfra.lat = lonLat.y;
            GameManager.instance.createInfrastructureBase(getInfra);
            endPlacement();
        }

        private void placeInfrastructureRandomly()
        {
            CityData city = GameManager.instance.cityData;
            placeInfrastructure(GameManager.instance.latLonToVect(UnityEngine.Random.Range(city.ymin, (float)city.ymax), UnityEngine.Random.Range((float)city.xmin, (float)city.xmax)));
        }

        /// <summary>
        /// Return on the placement screen: AssignmentManager drops the building from the level;
        /// here its price comes back and its tag goes.
        /// </summary>
        private void cancelPlacement()
        {
            levelData.cash += getInfra.ofType.price;
            setCashButton(levelData.cash);
            destroyTagOf(getInfra);
            endPlacement();
        }

        private void endPlacement()
        {
            UIRootAssignment.Find("Canvas/InfoMessage/Text").GetComponent<Text>().text = string.Empty;
            UIRootAssignment.Find("Canvas/Auto").gameObject.SetActive(false);
            UIRootAssignment.gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Start of a drag: the tag's object leaves the level (its squad, member or stock) and
        /// the tag moves above the screen.
        /// </summary>
        internal void liftTag(DragableTag tag)
        {
            liftedFrom = tag.transform.parent;
            liftedIndex = tag.transform.GetSiblingIndex();
            liftedOrigin = tag.Origin;
            if (isOwned(tag))
                detach(tag.gameLogicObject, liftedFrom);
            tag.transform.SetParent(transform);
        }

        /// <summary>
        /// End of a drag. A tag offered for sale goes; a tag a slot took puts its object there
        /// when that place takes it; any other goes back where it was, with its object.
        /// </summary>
        internal void dropTag(DragableTag tag)
        {
            Transform to = tag.transform.parent;
            if (to == transform && PopUpManager.instance.showSaleWindow)
            {
                TeamMember member = tag.gameLogicObject as TeamMember;
                if (member != null)
                {
                    destroyTagOf(member.equipment1);
                    destroyTagOf(member.equipment2);
                }
                tag.transform.SetParent(null);
                Destroy(tag.gameObject);
                return;
            }
            if (to != transform && isOwned(tag) && attach(tag, to))
                return;
            tag.Origin = liftedOrigin;
            tag.transform.SetParent(liftedFrom, false);
            tag.transform.SetSiblingIndex(liftedIndex);
            if (isOwned(tag))
                attach(tag, liftedFrom);
        }

        private bool isOwned(DragableTag tag)
        {
            GameLogicObject glo = tag.gameLogicObject;
            return glo is PoliceVehicleInstance || glo is EquipmentInstance || (glo is TeamMember && liftedOrigin != PolicemanRec);
        }

        private void detach(GameLogicObject glo, Transform from)
        {
            if (glo is PoliceVehicleInstance)
                ((PoliceVehicleInstance)glo).unassignThis();
            else if (glo is EquipmentInstance)
            {
                EquipmentInstance equipment = (EquipmentInstance)glo;
                if (equipment.assignedToPoliceman != null)
                    equipment.assignedToPoliceman.unassingEquipmentFromPoliceman(equipment);
                else
                    levelData.unassignedEquipent.Remove(equipment);
            }
            else
            {
                TeamMember member = (TeamMember)glo;
                if (member.assignedTo != null)
                {
                    member.unassignThis();
                    from.GetComponentInParent<PolicemanPanel>().fillFor(null);
                }
                else
                    levelData.unassignedPoliceman.Remove(member);
            }
        }

        /// <summary>
        /// Puts the object of a tag where the tag now is: a squad's vehicle slot or an equipment
        /// slot (the slot has done it), a crew row of a squad, or the stock list of its kind.
        /// False when that place doesn't take this object.
        /// </summary>
        private bool attach(DragableTag tag, Transform to)
        {
            GameLogicObject glo = tag.gameLogicObject;
            if (to.GetComponent<SlotVehicleSquad>())
            {
                PoliceVehicleInstance vehicle = glo as PoliceVehicleInstance;
                if (vehicle != null && vehicle.assignedTo == null)
                    to.GetComponent<SlotVehicleSquad>().squadPanel.policeSquad.assignVehicle(vehicle);
                return vehicle != null;
            }
            if (to.GetComponent<PolicemanEquipSlot>())
            {
                EquipmentInstance equipment = glo as EquipmentInstance;
                if (equipment != null && equipment.assignedToPoliceman == null)
                    to.GetComponent<PolicemanEquipSlot>().dropToSlot(tag, equipment);
                return equipment != null;
            }
            TeamMember member = glo as TeamMember;
            SquadPanel squadPanel = to.GetComponentInParent<SquadPanel>();
            if (to.GetComponent<PolicemanSlot>() && squadPanel && member != null)
            {
                squadPanel.policeSquad.assignPoliceman(member, squadPanel.policeSquad.members.Count == 0);
                PolicemanPanel row = to.GetComponentInParent<PolicemanPanel>();
                row.fillFor(member);
                showEquipment(row, member);
                return true;
            }
            Transform list = to.name == "DropSlot" ? to.parent : to;
            if (list == equipmentGrid && glo is EquipmentInstance)
            {
                levelData.unassignedEquipent.Add((EquipmentInstance)glo);
                tag.transform.SetParent(equipmentGrid, false);
                return true;
            }
            if (list == staffGrid && member != null)
            {
                removeEquipmentsFromMember(member);
                levelData.unassignedPoliceman.Add(member);
                tag.transform.SetParent(staffGrid, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves (or makes) the tags of a member's equipment into the equipment slots of its row.
        /// </summary>
        private void showEquipment(PolicemanPanel row, TeamMember member)
        {
            if (member.equipment1 != null)
                row.equipSlot1.dropToSlot(tagOf(member.equipment1) ?? CreateTag(member.equipment1), member.equipment1);
            if (member.equipment2 != null)
                row.equipSlot2.dropToSlot(tagOf(member.equipment2) ?? CreateTag(member.equipment2), member.equipment2);
        }

        private void addSquadPanel(PoliceSquad squad)
        {
            SquadPanel panel = PrefabsDatabase.instance.Spawn("TeamLabel").GetComponent<SquadPanel>();
            panel.transform.SetParent(SquadsGrid, false);
            panel.unitNo.text = squad.code ?? LEManager.Get("TeamLabel.Title.UnitNo").Replace("{1}", squad.squadNo.ToString());
            panel.fillFor(squad);
        }

        /// <summary>
        /// An empty crew row, after the other crew rows of the list (before its empty places).
        /// </summary>
        private PolicemanPanel addMemberRow(Transform parent)
        {
            PolicemanPanel row = PrefabsDatabase.instance.Spawn("PolicemanPanel").GetComponent<PolicemanPanel>();
            int index = 0;
            foreach (Transform child in parent)
            {
                if (child.GetComponent<PolicemanPanel>())
                    index = child.GetSiblingIndex() + 1;
            }
            row.transform.SetParent(parent, false);
            row.transform.SetSiblingIndex(index);
            return row;
        }

        private void addShopLabel(Transform shop, GameObject tag)
        {
            Transform label = PrefabsDatabase.instance.Spawn("ShopLabel").transform;
            label.SetParent(shop, false);
            tag.transform.SetParent(label.Find("Slot"), false);
            GameLogicObject glo = tag.GetComponent<DragableTag>().gameLogicObject;
            label.Find("Name").GetComponent<Text>().text = glo.getName() ?? (glo is InfrastructureType ? ((InfrastructureType)glo).name : tag.name);
            label.Find("Price").GetComponent<Text>().text = glo.price + " $";
        }

        private ShopLabel shopLabelOf(GameLogicObject glo)
        {
            return PolicemanRec.GetComponentsInChildren<ShopLabel>().First(x => x.gameLogicObject == glo);
        }

        private DragableTag tagOf(GameLogicObject glo)
        {
            return GetComponentsInChildren<DragableTag>(true).FirstOrDefault(x => x.gameLogicObject == glo);
        }

        private void destroyTagOf(GameLogicObject glo)
        {
            DragableTag tag = glo == null ? null : tagOf(glo);
            if (tag)
            {
                tag.transform.SetParent(null);
                Destroy(tag.gameObject);
            }
        }

        private void addDropSlot<T>(Transform list) where T : Component
        {
            GameObject slot = new GameObject("DropSlot", typeof(RectTransform));
            slot.AddComponent<T>();
            slot.transform.SetParent(list, false);
        }
    }
}
