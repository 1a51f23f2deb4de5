/*
 * Shows one police squad in the management screen's squad grid. fillFor binds it to a PoliceSquad,
 * sends injured members away, tags the rest and picks a voice. A double click on the unit number
 * opens renaming. A drag lifts the panel into the scroll view and leaves a placeholder that
 * follows trigger contacts. On release the panel drops into the placeholder's slot and every squad
 * is renumbered in grid order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Call911.General;
using Call911.Managers;
using Call911.Assets;
using Call911.GameLogic;
using System.Linq;
using System;

public class SquadPanel : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler
{
    /// <summary>
    /// Auto-scroll rate in normalized units per second: at 60 fps each drag frame moves the list by
    /// 3/60 = 0.05, so a full sweep takes about a third of a second.
    /// </summary>
    int scrollSpeed = 3;

    Image image;
    public Text warningMessage;
    public Text unitNo;
    public Transform policemanLabels;
    public InputField inputField;
    public ScrollRect squadList;

    /// <summary>
    /// True only between OnBeginDrag and OnEndDrag; trigger contacts move the placeholder only
    /// then.
    /// </summary>
    bool dragging = false;
    Transform tempLabel;
    public PoliceSquad policeSquad;

    void Start()
    {
        image = GetComponent<Image>();

        // Hooks the first entry of the EventTrigger on the unit number's parent.
        unitNo.GetComponentInParent<EventTrigger>().triggers[0].callback.AddListener(delegate(BaseEventData eventData) { clicked(eventData); });
        inputField.onEndEdit.AddListener(delegate(string newCode) { renameTeam(newCode); });

        squadList = ManagmentManager.instance.SquadList.GetComponent<ScrollRect>();
    }

    void renameTeam(string newCode)
    {
        // An empty entry keeps the old code; either way the label returns and the field hides.
        if (newCode != string.Empty)
        {
            this.policeSquad.code = newCode;
            unitNo.text = newCode;
        }

        unitNo.gameObject.SetActive(true);
        inputField.gameObject.SetActive(false);
    }

    private void clicked(BaseEventData eventData)
    {
        PointerEventData data = eventData as PointerEventData;
        // Only a double click starts editing; Select focuses the field at once.
        if (data.clickCount == 2)
        {
            unitNo.gameObject.SetActive(false);
            inputField.gameObject.SetActive(true);
            inputField.Select();
        }
    }

    public bool markRed(string message)
    {
        image.color = Color.red;
        warningMessage.text = message;

        return false;
    }

    public void unMarkRed()
    {
        if (image != null && image.color == Color.red)
        {
            image.color = new Color32(0, 8, 45, 255);
        }
    }

    public void fillFor(PoliceSquad pSquad)
    {
        pSquad.squadLabel = this;
        this.policeSquad = pSquad;

        if (pSquad.vehicles.Count != 0)
            ManagmentManager.instance.assignVehicleToSquad(ManagmentManager.instance.CreateTag(pSquad.vehicles[0]), this);

        if (pSquad.members.Count != 0)
        {
            // Iterates a copy, so changes to members during the loop do not disturb it; anyone
            // under 100 health goes to injured instead of getting a tag.
            foreach (TeamMember member in pSquad.members.ToList())
            {
                if (member.fighter.healthPoints < 100f)
                {
                    member.moveToInjured();
                }
                else
                {
                    ManagmentManager.instance.assignTeamMemberToSquad(ManagmentManager.instance.createTeamMemberTag(member), policemanLabels, member);
                }
            }

            // Random.Range with ints excludes the upper bound, so men get "voice1" or "voice2". A
            // squad whose members all went to injured keeps its voice.
            if (pSquad.members.Count != 0)
                pSquad.voiceId = pSquad.members[0].appearance.sex == "W" ? "voice3" : "voice" + UnityEngine.Random.Range(1, 3);
        }
    }

    public virtual void Destroy()
    {
        ManagmentManager.instance.removeSquad(policeSquad);

        // Destroy takes effect only at the end of the frame, so unparenting first keeps updateIdx
        // from still counting this panel in the grid.
        gameObject.transform.SetParent(null);
        Destroy(this.gameObject);

        updateIdx();
    }

    private void updateIdx()
    {
        var squads = new List<SquadPanel>();
        foreach (Transform trans in ManagmentManager.instance.SquadsGrid)
        {

            if (trans.GetComponent<SquadPanel>())
            {
                squads.Add(trans.GetComponent<SquadPanel>());
            }
        }

        // Numbers are 1-based in grid order; only squads without a custom code get the localized
        // label, e.g. the third panel's {1} becomes 3.
        for (int i = 0; i < squads.Count; i++)
        {
            var newIdx = i + 1;
            squads[i].policeSquad.squadNo = newIdx;
            if (squads[i].policeSquad.code == null)
                squads[i].unitNo.text = LocalizationEditor.LEManager.Get("TeamLabel.Title.UnitNo").Replace("{1}", newIdx.ToString());
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragging = true;

        // Outside the layout grid the panel moves freely, and as last sibling it draws above the
        // list.
        transform.SetParent(squadList.transform, false);
        transform.SetAsLastSibling();

        GameObject placeholder = PrefabsDatabase.instance.Spawn("EmptyPolicemanSlotsPanel");
        tempLabel = placeholder.GetComponent<LayoutElement>().transform;
        // The placeholder takes a squad label's height, so the grid keeps a gap of the same size.
        tempLabel.GetComponent<LayoutElement>().preferredHeight = PrefabsDatabase.instance.GetPrefabTemplate("TeamLabel").GetComponent<LayoutElement>().preferredHeight;
        tempLabel.SetParent(ManagmentManager.instance.SquadsGrid, false);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 position = transform.position;
        position.y = Input.mousePosition.y;
        transform.position = position;

        // Below -650 the list scrolls toward 0 (bottom), above -90 toward 1 (top); MoveTowards
        // stops at the end.
        if(GetComponent<RectTransform>().anchoredPosition.y < -650 && squadList.verticalNormalizedPosition > 0)
        {
            squadList.verticalNormalizedPosition = Mathf.MoveTowards(squadList.verticalNormalizedPosition, 0, scrollSpeed * Time.deltaTime);
        }
        else if(GetComponent<RectTransform>().anchoredPosition.y > -90 && squadList.verticalNormalizedPosition < 1)
        {
            squadList.verticalNormalizedPosition = Mathf.MoveTowards(squadList.verticalNormalizedPosition, 1, scrollSpeed * Time.deltaTime);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragging = false;

        // The panel takes the placeholder's slot, then the placeholder is removed.
        if (tempLabel)
        {
            transform.SetParent(ManagmentManager.instance.SquadsGrid, false);
            transform.SetSiblingIndex(tempLabel.GetSiblingIndex());
            Destroy(tempLabel.gameObject);
        }

        ManagmentManager.instance.setSquadsIndex();

        updateIdx();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (dragging)
        {
            // Touching another label moves the placeholder to that label's index.
            tempLabel.SetSiblingIndex(collider.transform.GetSiblingIndex());
        }
    }
}
