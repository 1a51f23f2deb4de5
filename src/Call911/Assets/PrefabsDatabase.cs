/*
 * Builds each named prefab in code and hands out copies. Build creates a prefab's children under
 * an inactive root and wires them to its components, with helper builders for the larger prefabs.
 * Spawn calls Build anew on every call and then activates the result, so copies are never cloned
 * from a stored template. GetPrefabTemplate instead keeps one built copy per name in the first
 * PrefabsSet, which InitializeSingleton must have registered before any template is asked for.
 */
namespace Call911.Assets
{
    using System;
    using System.Collections.Generic;
    using Call911.Behaviour;
    using Call911.Follower;
    using Call911.GameLogic;
    using Call911.General;
    using Call911.GUI;
    using Call911.Managers;
    using Call911.Police;
    using Call911.Report;
    using LocalizationEditor;
    using TouchScript.Gestures;
    using UnityEngine;
    using UnityEngine.Audio;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using Unitycoding.UIWidgets;
    using Vectrosity;
    using Builder = global::Scenes.SceneBuilder;

    /// <summary>
    /// The game's prefabs, built in code with blank art. Spawn makes a new copy of the named
    /// prefab, awake and without a parent; Despawn takes a copy back. A template asked for by name
    /// is built once and kept, inactive, in the PrefabsSet of PrefabsSources.
    /// </summary>
    public class PrefabsDatabase : Singleton<PrefabsDatabase>
    {
        /// <summary>
        /// Only entry 0 is read, by GetPrefabTemplate; it holds the cached templates as children of
        /// its own object.
        /// </summary>
        public List<PrefabsSet> PrefabsSources = new List<PrefabsSet>();

        protected override void InitializeSingleton()
        {
            // Creates a "Templates" child under this object carrying a PrefabsSet and registers it
            // as entry 0; GetPrefabTemplate indexes PrefabsSources[0], so a template request
            // before this runs throws an index out of range.
            PrefabsSources.Add(Builder.Obj(transform, "Templates", typeof(PrefabsSet)).GetComponent<PrefabsSet>());
        }

        /// <summary>
        /// Builds a fresh hierarchy instead of copying the cached template, so a spawned object
        /// shares nothing with the template and spawning never adds to PrefabsSources.
        /// </summary>
        public GameObject Spawn(string name)
        {
            GameObject prefab = Build(name);
            // Null means an unknown name; Build has already logged the error and destroyed its
            // root.
            if (prefab != null)
            {
                // The root has been inactive since Build created it, so the added components get
                // their Awake only now, after every child exists and every field is wired.
                prefab.SetActive(true);
            }
            return prefab;
        }

        /// <summary>
        /// Hidden and detached at once, destroyed at the end of the frame.
        /// </summary>
        public void Despawn(object spawned)
        {
            // Takes either a component (its whole GameObject goes) or a GameObject; any other
            // object, or null, turns into null through the cast and is ignored.
            GameObject go = spawned is Component ? ((Component)spawned).gameObject : spawned as GameObject;
            if (go == null)
            {
                return;
            }
            // Destroy only takes effect at the end of the frame. Deactivating and unparenting
            // first stop the object from updating and drawing, and keep its old parent's children,
            // layouts and child-index lookups from still counting it during the rest of this
            // frame.
            go.SetActive(false);
            go.transform.SetParent(null, false);
            Destroy(go);
        }

        public GameObject GetPrefabTemplate(string name)
        {
            PrefabsSet set = PrefabsSources[0];
            // Matches on the GameObject name, which Build sets to the requested name. Entries
            // whose Prefab has been destroyed compare equal to null and are skipped, so such a
            // template is simply built again.
            PrefabSetItem item = set.Prefabs.Find(p => p.Prefab != null && p.Prefab.name == name);
            if (item == null)
            {
                // The template is never activated here, so its components stay un-awoken for as
                // long as it is cached.
                GameObject template = Build(name);
                template.transform.SetParent(set.transform, false);
                // The assignment inside the call gives item its value, so the single return below
                // serves both the cached path and the newly built one.
                set.Prefabs.Add(item = new PrefabSetItem(template));
            }
            return item.Prefab;
        }

        /// <summary>
        /// The prefab's hierarchy under an inactive root, wired, not yet awake; null for an
        /// unknown name.
        /// </summary>
        private static GameObject Build(string name)
        {
            // A RectTransform on the root lets UI prefabs be laid out like their children; making
            // the root inactive right away keeps Awake from running while parts are still being
            // added.
            GameObject root = new GameObject(name, typeof(RectTransform));
            root.SetActive(false);
            Transform t = root.transform;
            switch (name)
            {
                // City.Start fetches CityButton from its own object, so both components go on the
                // same root. The lock, save and download marks start hidden; lockImg/unlockImg,
                // CheckSaves and checkiIfDownloaded switch them on and off later.
                case "City":
                    Add(root, typeof(Image), typeof(City), typeof(CityButton));
                    Builder.Wire(root.GetComponent<CityButton>(), ("nameText", Builder.Label(t, "Name")));
                    Builder.Wire(root.GetComponent<City>(), ("description", Localized(t, "Description")), ("lockImage", Hidden(Builder.Ui(t, "Lock", typeof(Image)))),
                        ("saveInfo", Hidden(Builder.Label(t, "Save", "Saved"))), ("downloadInfo", Hidden(Builder.Label(t, "Download", "Downloading"))));
                    break;
                case "LanguageButton":
                    Add(root, typeof(Image), typeof(Button), typeof(LanguageButton));
                    Builder.Label(t, "Text");
                    Builder.Wire(root.GetComponent<LanguageButton>(), ("uploadButton", Hidden(Builder.Button(t, "UploadButton", "Upload"))),
                        ("updateButton", Hidden(Builder.Button(t, "UpdateButton", "Update"))));
                    break;
                case "DetectedCityTag":
                    Add(root, typeof(Image), typeof(Button), typeof(DetectedCityTag));
                    Builder.Label(t, "Name");
                    break;
                case "BadgePanel":
                    Builder.Wire(root.AddComponent<Badge>(), ("title", Localized(t, "Title")), ("description", Localized(t, "Description")),
                        ("imageBadge", Builder.Ui<Image>(t, "ImageBadge")), ("lightEffects", Builder.Ui(t, "LightEffects")));
                    break;
                case "TeamLabel":
                    SquadCard(root);
                    break;
                case "EmptyPolicemanSlotsPanel":
                    // A fixed preferred height lets a parent layout group size the row without any
                    // content.
                    root.AddComponent<LayoutElement>().preferredHeight = 30f;
                    break;
                case "PolicemanPanel":
                    PolicemanPanel row = root.AddComponent<PolicemanPanel>();
                    Builder.Wire(row, ("memberSlot", Builder.Ui(t, "PolicemanSlot_1", typeof(PolicemanSlot))), ("equipSlot1", EquipSlot(row, "EquipSlot1")),
                        ("equipSlot2", EquipSlot(row, "EquipSlot2")));
                    break;
                // Both names build the same base of an image, a DragableTag and an "xframe" child;
                // the policeman variant adds a DragableTagPoliceman with its PersonType image on
                // top.
                case "DragableTag":
                case "DragableTagPoliceman":
                    Add(root, typeof(Image), typeof(DragableTag));
                    Builder.Ui(t, "xframe", typeof(Image));
                    if (name == "DragableTagPoliceman")
                    {
                        Builder.Wire(root.AddComponent<DragableTagPoliceman>(), ("personType", Builder.Ui<Image>(t, "PersonType")));
                    }
                    break;
                case "ShopLabel":
                    root.AddComponent<ShopLabel>();
                    Builder.Ui(t, "Slot");
                    Builder.Button(t, "Buy", "Buy");
                    Builder.Label(t, "Name");
                    Builder.Label(t, "Price");
                    break;
                case "TeamMemeberSummary":
                    Builder.Ui(t, "teamMemberSlot");
                    Builder.Label(t, "information");
                    break;
                case "PoliceBase":
                    PoliceUnit(root);
                    break;
                case "PathLine":
                    // The VectorObject2D has to exist before the next line, whose GetComponent
                    // call wires it into PathLineNew as "newline".
                    root.AddComponent<VectorObject2D>();
                    Builder.Wire(root.AddComponent<PathLineNew>(), ("newline", root.GetComponent<VectorObject2D>()), ("lineEnding", Builder.Obj(t, "Ending")));
                    break;
                case "ObjectBase":
                    Builder.Wire(root.AddComponent<ObjectBase>(), ("icon", Builder.Obj(t, "Icon", typeof(SpriteRenderer))), ("pin", Builder.Ui(t, "Pin", typeof(Image))));
                    break;
                case "ReportBase":
                    Report(root);
                    break;
                case "SearchArea":
                    SearchSectors(root);
                    break;
                // Both names build an identical panel; only the root's name, and so the template
                // cache key, differs.
                case "UnitPanel":
                case "ReinforcementPanel":
                    Add(root, typeof(Image), typeof(Button), typeof(TooltipTrigger), typeof(UnitPanel));
                    root.AddComponent<LayoutElement>().preferredHeight = 40f;
                    Builder.Wire(root.GetComponent<UnitPanel>(), ("number", Builder.Label(t, "Number")), ("title", Builder.Label(t, "Title")),
                        ("details", Builder.Label(t, "Details")), ("icon", Builder.Ui<Image>(t, "Icon")), ("pin", Builder.Ui<Image>(t, "Pin")),
                        ("stateIcon", Builder.Ui<Image>(t, "StateIcon")), ("inactiveImage", Hidden(Builder.Ui(t, "Inactive", typeof(Image)))));
                    break;
                case "ReportPanel":
                    Add(root, typeof(Image), typeof(Button), typeof(ReportPanel));
                    root.AddComponent<LayoutElement>().preferredHeight = 40f;
                    Builder.Wire(root.GetComponent<ReportPanel>(), ("reportNo", Builder.Label(t, "No")), ("title", Builder.Label(t, "Title")),
                        ("time", Builder.Label(t, "Time")), ("reportIcon", Builder.Ui<Image>(t, "Icon")));
                    break;
                case "NewsButtonDown":
                    Add(root, typeof(Image), typeof(Button), typeof(NewsButton));
                    Builder.Label(t, "Text");
                    break;
                case "ReportWindow":
                    Add(root, typeof(Animator), typeof(ReportWindow));
                    Builder.Label(t, "Header");
                    Builder.Wire(root.GetComponent<ReportWindow>(), ("btWait", Builder.Button(t, "Wait", "Wait")), ("btClose", Builder.Button(t, "Close", "Close")),
                        ("btCallAll", Builder.Button(t, "CallAll", "Call all")));
                    break;
                case "TalkDetailsPanel":
                    TalkPanel(root);
                    break;
                case "TalkButton":
                    Add(root, typeof(Image), typeof(Button), typeof(Animator), typeof(TalkButton));
                    root.AddComponent<LayoutElement>().preferredHeight = 30f;
                    Builder.Wire(root.GetComponent<TalkButton>(), ("text", Builder.Label(t, "Text")));
                    break;
                case "ReportDetailsPanel":
                    Builder.Wire(root.AddComponent<ReportDetailsPanel>(), ("title", Builder.Label(t, "Title")), ("description", Builder.Label(t, "Description")),
                        ("timeLeft", Builder.Label(t, "TimeLeft")), ("aar", Builder.Label(t, "AAR")), ("polField", Field(t, "Police")),
                        ("fireField", Field(t, "Fire")), ("medField", Field(t, "Medical")));
                    break;
                case "AddressPanel":
                    Builder.Wire(root.AddComponent<AddressPanel>(), ("slider", Builder.Ui<Slider>(t, "Slider")), ("lonlat", Builder.Label(t, "LonLat")),
                        ("address", Builder.Label(t, "Address")));
                    break;
                case "OnSiteDetailsPanel":
                    Builder.Wire(root.AddComponent<OnSiteDetailsPanel>(), ("criminalsPanel", Builder.Ui(t, "Criminals")), ("membersPanel", Builder.Ui(t, "Members")));
                    break;
                case "OnSiteElement":
                    OnSiteEntry(root);
                    break;
                // DestroyImmediate removes the half-made root at once, so no stray inactive object
                // survives into the scene; callers receive null.
                default:
                    Debug.LogError("No prefab named " + name);
                    DestroyImmediate(root);
                    return null;
            }
            return root;
        }

        /// <summary>
        /// Adds the components in the order given, each one new on the same object.
        /// </summary>
        private static void Add(GameObject go, params Type[] components)
        {
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
        }

        /// <summary>
        /// A unit on the map: its icon (child 0, which takes the click that selects it), pin,
        /// seats, siren, selection mark, status panel and radio bubble, with its sight and its
        /// body as trigger colliders. GameManager adds the follower.
        /// </summary>
        private static void PoliceUnit(GameObject root)
        {
            Transform t = root.transform;
            Add(root, typeof(PoliceBase), typeof(PoliceBehaviourComponent), typeof(PoliceInfo), typeof(AudioSource));
            // Created before any other child of the unit, which puts the icon at child index 0;
            // the PressGesture on it is what receives the selecting press.
            Image icon = Builder.Ui(t, "Icon", typeof(Image), typeof(PressGesture)).GetComponent<Image>();
            Transform status = Builder.Ui(t, "Status").transform;
            Builder.Wire(root.AddComponent<PoliceVisual>(), ("icon", icon), ("pin", Builder.Ui<Image>(t, "Pin")), ("seatsTransform", Builder.Ui(t, "Seats")),
                ("syrene", Builder.Ui<Animator>(t, "Syrene")), ("selection", Hidden(Builder.Ui(t, "Selection"))), ("status", status),
                ("statusIcon", Builder.Ui<Image>(status, "StateIcon")), ("statusText", Builder.Label(status, "StateName")),
                ("radioText", Hidden(Builder.Label(t, "Radio"))));
            // The sight is a trigger sphere of radius 2 in the Vision child's local units, so it
            // reports overlaps without pushing anything; the body is a 0.2-unit trigger cube.
            Trigger(Builder.Obj(t, "Vision", typeof(PoliceVision), typeof(SphereCollider)).GetComponent<SphereCollider>()).radius = 2f;
            Trigger(Builder.Obj(t, "Collider", typeof(PoliceCollider), typeof(BoxCollider)).GetComponent<BoxCollider>()).size = new Vector3(0.2f, 0.2f, 0.2f);
        }

        /// <summary>
        /// A report on the map: clicked to open it, seen by units through its trigger; "Tag" is
        /// its visible pin, hidden while a search report is not yet found.
        /// </summary>
        private static void Report(GameObject root)
        {
            Add(root, typeof(ReportBase), typeof(Animator), typeof(GroundFollower), typeof(ReportVisual));
            // The trigger sphere on the root is what units' sight and body colliders overlap when
            // they meet the report.
            Trigger(root.AddComponent<SphereCollider>());
            Transform pin = Builder.Ui(root.transform, "Tag").transform;
            Builder.Wire(root.GetComponent<ReportVisual>(), ("icon", Builder.Ui<Image>(pin, "Icon")));
        }

        /// <summary>
        /// Four sectors around the report, each searched on its own: a sector's rect hangs from
        /// its top-left corner, as ReportsGenerator reads it; the pointer over its collider
        /// reaches its SearchArea.
        /// </summary>
        private static void SearchSectors(GameObject root)
        {
            // Each 1x1 area sits at its corner with its colliders centred half a unit right and
            // down from it. Corner (-1,1) covers x -1..0, y 0..1 (top-left); (0,1) gives
            // top-right; (-1,0) gives bottom-left; (0,0) gives bottom-right. Together they make
            // four quadrants around the report's centre.
            foreach (Vector2 corner in new[] { new Vector2(-1f, 1f), new Vector2(0f, 1f), new Vector2(-1f, 0f), new Vector2(0f, 0f) })
            {
                GameObject sector = Builder.Ui(root.transform, "Sector", typeof(Image), typeof(Animator));
                sector.GetComponent<Animator>().enabled = false;
                GameObject area = Builder.Ui(sector.transform, "Area", typeof(Image), typeof(SearchArea), typeof(SearchCollider), typeof(BoxCollider2D), typeof(BoxCollider));
                area.transform.localPosition = corner;
                ((RectTransform)area.transform).sizeDelta = new Vector2(1f, 1f);
                area.GetComponent<BoxCollider2D>().offset = new Vector2(0.5f, -0.5f);
                // The 3D trigger uses the same centre as the 2D collider, so the pointer and 3D
                // overlaps see the same square.
                Trigger(area.GetComponent<BoxCollider>()).center = new Vector3(0.5f, -0.5f, 0f);
            }
        }

        /// <summary>
        /// A squad card: its name (double-clicked to rename), members, vehicle slot and remove
        /// button, and the 2D trigger that a dragged card enters.
        /// </summary>
        private static void SquadCard(GameObject root)
        {
            Transform t = root.transform;
            SquadPanel card = root.AddComponent<SquadPanel>();
            root.AddComponent<Image>();
            root.AddComponent<LayoutElement>().preferredHeight = 120f;
            // A 2D trigger on the card itself, which a dragged card enters.
            root.AddComponent<BoxCollider2D>().isTrigger = true;
            Text unitNo = Builder.Ui(t, "UnitNo", typeof(Text), typeof(EventTrigger)).GetComponent<Text>();
            unitNo.GetComponent<EventTrigger>().triggers.Add(new EventTrigger.Entry());
            Builder.Wire(card, ("unitNo", unitNo), ("inputField", Hidden(Builder.Field(t, "InputField"))), ("warningMessage", Builder.Label(t, "Warning")),
                ("policemanLabels", Builder.Ui(t, "Members")));
            Transform vehicle = Builder.Ui(t, "Vehicle", typeof(SlotVehicleSquad)).transform;
            Builder.Ui(vehicle, "Icon", typeof(Image));
            Builder.Ui(vehicle, "Frame", typeof(Image));
            Builder.Label(vehicle, "Label");
            // The vehicle slot gets a reference back to its card, and the Remove button below
            // calls the card's own Destroy.
            Builder.Wire(vehicle.GetComponent<SlotVehicleSquad>(), ("squadPanel", card));
            Builder.Button(t, "Remove", "Remove").onClick.AddListener(card.Destroy);
        }

        private static PolicemanEquipSlot EquipSlot(PolicemanPanel row, string name)
        {
            PolicemanEquipSlot slot = Builder.Ui<PolicemanEquipSlot>(row.transform, name);
            Builder.Ui(slot.transform, "Frame", typeof(Image));
            // Each equipment slot holds a reference to the row it belongs to; the row, in turn,
            // has both slots wired to it by the caller.
            Builder.Wire(slot, ("policemanPanel", row));
            return slot;
        }

        /// <summary>
        /// The call panel: the caller's lines in a scroll that skips the typing when clicked, the
        /// answer buttons, the reminder, and the mixer snapshots of a clear and a muffled line.
        /// </summary>
        private static void TalkPanel(GameObject root)
        {
            Transform t = root.transform;
            TalkDetailsPanel panel = root.AddComponent<TalkDetailsPanel>();
            ScrollRect scroll = Builder.Ui(t, "Scroll", typeof(ScrollRect), typeof(Button)).GetComponent<ScrollRect>();
            Text text = Builder.Label(scroll.transform, "Text");
            // Making the text's rect the scroll content is what lets the caller's lines scroll
            // inside the Scroll child, which also carries the Button that takes the click.
            scroll.content = (RectTransform)text.transform;
            ScrollRect area = Builder.Ui<ScrollRect>(t, "OptionsArea");
            ((RectTransform)area.transform).sizeDelta = new Vector2(400f, 200f);
            area.content = (RectTransform)Builder.Ui(area.transform, "Options", typeof(VerticalLayoutGroup)).transform;
            Transform reminder = Builder.Ui(t, "Reminder").transform;
            Builder.Ui<Animator>(reminder, "Text");
            var snapshots = new List<AudioMixerSnapshot>();
            // Five snapshots named mumble0 to mumble4 go to the panel as a list, alongside one
            // named clear.
            for (int i = 0; i < 5; i++)
            {
                snapshots.Add(new AudioMixerSnapshot { name = "mumble" + i });
            }
            Builder.Wire(panel, ("scrollArea", scroll), ("convText", text), ("optionsRectTransform", area.transform), ("options", area.content),
                ("optionsScrollbar", Builder.Ui(t, "OptionsScrollbar")), ("reminderText", reminder), ("mumbleSnaps", snapshots),
                ("clearSnap", new AudioMixerSnapshot { name = "clear" }));
        }

        /// <summary>
        /// A person or element on site: its picture (a person tag that can be dragged onto a
        /// crew member), the marks of a hit, a vest and a shot, the line to its worker and a
        /// label.
        /// </summary>
        private static void OnSiteEntry(GameObject root)
        {
            Transform t = root.transform;
            Image icon = Builder.Ui<Image>(t, "Icon");
            // The draggable person tag is nested under the icon, so it sits on the picture and
            // moves with it.
            DragableTagPoliceman person = Builder.Ui<DragableTagPoliceman>(icon.transform, "Tag");
            Builder.Wire(person, ("personType", Builder.Ui<Image>(person.transform, "PersonType")));
            Image hit = Builder.Ui<Image>(t, "Hit");
            // The hit mark starts hidden, yet its Text child is wired as hitText, so the text
            // shows only when the hit mark is shown.
            Builder.Wire(root.AddComponent<OnSiteElementUI>(), ("icon", icon), ("overlay", Hidden(Builder.Ui(t, "Overlay", typeof(Image)))), ("hit", Hidden(hit)),
                ("hitText", Builder.Label(hit.transform, "Text")), ("vest", Hidden(Builder.Ui(t, "Vest", typeof(Image)))),
                ("shot", Hidden(Builder.Ui(t, "Shot", typeof(Image)))), ("line", Hidden(Builder.Ui(t, "Line"))), ("label", Builder.Label(t, "Label")));
        }

        /// <summary>
        /// A field of the report details: a child with a Text inside.
        /// </summary>
        private static GameObject Field(Transform parent, string name)
        {
            // The caller receives the outer child; its Text sits one level below it.
            GameObject field = Builder.Ui(parent, name);
            Builder.Label(field.transform, "Text");
            return field;
        }

        /// <summary>
        /// Returns the same collider with its static type kept, so a caller can set radius, size or
        /// center in the same expression.
        /// </summary>
        private static T Trigger<T>(T collider) where T : Collider
        {
            collider.isTrigger = true;
            return collider;
        }

        /// <summary>
        /// Hides the component's whole GameObject, not just the component.
        /// </summary>
        private static GameObject Hidden(Component component)
        {
            return Hidden(component.gameObject);
        }

        /// <summary>
        /// Returns the object it hid, so a part can be created hidden inline inside a Wire pair and
        /// still be wired.
        /// </summary>
        private static GameObject Hidden(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// A text whose key LELocalize keeps.
        /// </summary>
        private static Text Localized(Transform parent, string name)
        {
            // The LELocalize component sits on the same object as the Text whose key it keeps.
            return Builder.Ui(parent, name, typeof(Text), typeof(LELocalize)).GetComponent<Text>();
        }
    }
}
