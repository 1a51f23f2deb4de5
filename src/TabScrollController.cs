/*
 * Runs a sliding window holding a list of report and unit panels, and grows or shrinks its
 * container as panels come and go. `addPanels` spawns a panel and grows the container by the
 * panel's preferred height. `removeReport` and `Hide` shrink it again. `showHide` slides the
 * window up or down by the visible list height. `adjustWindow` and `Hide` nudge the window while
 * it is shown. Every slide goes through `moveTo` and `animateTo`, which disable `clicker` until
 * `turnOnButton` runs as the end callback. The `hidden` flag is shared by all of these to decide
 * where the window belongs.
 */
using Call911.Assets;
using Call911.GameLogic;
using Call911.General;
using Call911.GUI;
using Call911.Police;
using Call911.Report;
using LocalizationEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unitycoding.UIWidgets;

public class TabScrollController : MonoBehaviour
{
	public RectTransform container;
	public RectTransform headerPanel;
	public RectTransform thisWindow;
	public GameObject scrollbar;

	/// <summary>
	/// Captured in Start; `clearAll` and `Hide` return the window here.
	/// </summary>
	private Vector2 startPos;

	public Coroutine currentCoroutine;
	public Button clicker;
	public bool coroutineRunning;
	public bool hidden = true;

	// Use this for initialization
	void Start()
	{
		this.thisWindow = GetComponent<RectTransform>();
		this.startPos = this.thisWindow.anchoredPosition;
	}

	public void showHide()
	{
		if (container.childCount == 0)
			return;
		var scrollRect = container.parent.GetComponent<ScrollRect>();
		scrollRect.verticalNormalizedPosition = 1f;
		var currpos = thisWindow.anchoredPosition;
		float panelsVisible = 550;

		var maskHeight = container.parent.GetComponent<RectTransform>().rect.height;
		// Example: a mask of 500, a container of 200 and a header of 40 give a 240 move with no
		// scrollbar. A container of 800 gives 540 with the scrollbar.
		if (container.rect.height < maskHeight)
		{
			panelsVisible = container.rect.height + headerPanel.rect.height;
			this.scrollbar.SetActive(false);
		}
		else
		{
			panelsVisible = maskHeight + headerPanel.rect.height;
			this.scrollbar.SetActive(true);
		}
		
		if (hidden)
		{
			currpos.y = currpos.y + panelsVisible;
			moveTo(currpos, turnOnButton);
			hidden = false;
		}
		else
		{
			currpos.y = currpos.y - panelsVisible;
			moveTo(currpos, turnOnButton);
			hidden = true;
		}
	}

	/// <summary>
	/// Any running slide is stopped first, so only one animation moves the window. The stopped
	/// slide's onEnd never runs.
	/// </summary>
	internal void moveTo(Vector2 target, Action onEnd)
	{
		// null, if never startedd
		// not null, if currently running
		// not null, if done running
		if (currentCoroutine != null)
		{
			StopCoroutine(currentCoroutine);
			currentCoroutine = null;
		}
		currentCoroutine = StartCoroutine(animateTo(target, onEnd));
	}

	internal IEnumerator animateTo(Vector2 target, Action onEnd)
	{
		this.clicker.interactable = false;
		coroutineRunning = true;
		yield return new WaitForSeconds(0.1f);
		while (this.thisWindow.anchoredPosition != target)
		{
			// Moves at most 50 units per frame, so a 240 move takes five frames (four of 50, one
			// of 40). The check before the yield avoids waiting one more frame after arrival.
			this.thisWindow.anchoredPosition = Vector3.MoveTowards(this.thisWindow.anchoredPosition, target, 50);

			if (this.thisWindow.anchoredPosition == target)
				break;

			yield return null;
		}
		// `clicker` stays disabled until this callback re-enables it.
		if (onEnd != null)
			onEnd();
	}

	public void clearAll()
	{
		foreach (Transform child in container)
		{
			GameObject.Destroy(child.gameObject);
		}
		// The emptied list is no height, so the panels added next are the whole of it.
		SetSize(this.container, new Vector2(container.rect.width, 0f));
		// The window snaps back without animating.
		this.thisWindow.anchoredPosition = startPos;
		hidden = true;
	}

	public GameObject addPanels(String prefabName, BaseLivingThing blt)
	{
		GameObject panel = Singleton<PrefabsDatabase>.instance.Spawn(prefabName);
		panel.transform.SetParent(container, false);
		// The exact-type checks mean a subclass of either type is handled by neither branch.
		if (blt.GetType() == typeof(PoliceBase))
		{
			Squad squad = ((PoliceBase)blt).squad;
			UnitPanel unitPanel = panel.GetComponent<UnitPanel>();
			// Reads the first vehicle, so the squad needs at least one.
			unitPanel.setForunit(squad.squadNo, squad.vehicles[0].ofType.type, squad.vehicles[0].ofType.iconSprite, squad.code, ((PoliceBase)blt), 0, 0, null);
			unitPanel.GetComponent<Button>().onClick.AddListener(unitPanel.clicked);
			unitPanel.GetComponent<TooltipTrigger>().setTooltip(squad.vehicles[0].ofType.getName() + "\n" + LEManager.Get("management.vehiclelabel.speed").Replace("{1}", squad.vehicles[0].ofType.maxSpeed + "") + getSquadList(squad));
		}
		else if (blt.GetType() == typeof(ReportBase))
		{
			ReportPanel rp = panel.GetComponent<ReportPanel>();
			rp.setForReport((ReportBase)blt);
			this.UpdateIndex();
		}
		float height = panel.GetComponent<LayoutElement>().preferredHeight;
		Vector2 newSize = new Vector2(container.rect.width, container.rect.height + height);
		SetSize(this.container, newSize);
		// Reports always shift the window; unit panels shift it only while the unit tab is active.
		if ((blt.GetType() == typeof(PoliceBase) && UnitsTab.instance.activeTab == UnitsTab.instance.unitTab) || blt.GetType() == typeof(ReportBase))
		{
			adjustWindow(height);
		}
		return panel;
	}

	/// <summary>
	/// Builds the tooltip's staff section. For example, member A carrying X and member B carrying
	/// nothing give "-A ", then the equipment label and "X", then a blank line and "-B ".
	/// </summary>
	string getSquadList(Squad squad)
	{
		string txt = "\n\n" + LEManager.Get("Management.Button.Staff") + ":\n";

		for (int i = 0; i < squad.members.Count; i = i + 1)
		{
			TeamMember member = squad.members[i];
			txt = txt + "-" + member.getName().ToUpper() + " ";

			if (member.equipment1 != null || member.equipment2 != null)
			{
				txt = txt + "\n" + LEManager.Get("Management.Button.Equipment") + ": ";
				if (member.equipment1 != null)
				{
					txt = txt + member.equipment1.ofType.getName();
				}
				if (member.equipment2 != null)
				{
					txt = txt + ", " + member.equipment2.ofType.getName();
				}
			}
			if (i < squad.members.Count - 1)
			{
				txt = txt + "\n\n";
			}
		}
		return txt;
	}

	/// <summary>
	/// Spreads the size change across the two offsets by pivot, so the pivot stays in place. With a
	/// top pivot (y = 1), adding 100 to the height lowers offsetMin.y by 100 and leaves offsetMax
	/// alone, so the rect grows downward.
	/// </summary>
	public static void SetSize(RectTransform trans, Vector2 newSize)
	{
		Vector2 oldSize = trans.rect.size;
		Vector2 deltaSize = newSize - oldSize;
		trans.offsetMin = trans.offsetMin - new Vector2(deltaSize.x * trans.pivot.x, deltaSize.y * trans.pivot.y);
		trans.offsetMax = trans.offsetMax + new Vector2(deltaSize.x * (1f - trans.pivot.x), deltaSize.y * (1f - trans.pivot.y));
	}

	/// <summary>
	/// Only acts while shown. If the list still fits the mask, the window rises by the added
	/// height. Otherwise it is pinned at y = -3.5 with the scrollbar on.
	/// </summary>
	public void adjustWindow(float value)
	{
		Vector3 pos = this.transform.localPosition;
		var maskHeight = container.parent.GetComponent<RectTransform>().rect.height;
		if (!hidden)
		{
			if (container.rect.height < maskHeight)
			{
				this.scrollbar.SetActive(false);
				pos.y = pos.y + value;
				this.transform.localPosition = pos;
			}
			else
			{
				this.GetComponent<RectTransform>().anchoredPosition = new Vector2(this.GetComponent<RectTransform>().anchoredPosition.x, -3.5f);
				this.scrollbar.SetActive(true);
			}
		}
	}

	internal void removeReport(ReportBase rp)
	{
		foreach (RectTransform child in container)
		{
			if (child.GetComponent<ReportPanel>().related == rp)
			{
				// Detaching first takes the panel out of the sibling order right away, so the
				// renumbering below skips it.
				child.transform.SetParent(null, false);
				GameObject.Destroy(child.gameObject);
				Hide(child.rect.height);
			}
		}
		this.UpdateIndex();
	}

	/// <summary>
	/// Shrinks the container by value, then moves the window to match. While shown, a list that
	/// fits the mask lowers the window by value. An empty list also drops the header height and
	/// counts as hidden. If hidden already, a displaced window slides back to startPos.
	/// </summary>
	public void Hide(float value)
	{
		Vector3 pos = this.transform.localPosition;
		var maskHeight = container.parent.GetComponent<RectTransform>().rect.height;
		Vector2 newSize = new Vector2(container.rect.width, container.rect.height - value);

		SetSize(this.container, newSize);
		if (!hidden)
		{
			if (container.rect.height < maskHeight)
			{
				this.scrollbar.SetActive(false);
				if (container.rect.height != 550)
				{
					if (container.rect.height == 0f)
					{
						pos.y = pos.y - value - this.headerPanel.rect.height;
						this.transform.localPosition = pos;
						this.hidden = true;
					}
					else
					{
						pos.y = pos.y - value;
						this.transform.localPosition = pos;
					}
				}
				else
				{
					pos.y -= maskHeight - container.rect.height;
					this.transform.localPosition = pos;
				}
			}
			else
			{
				if (this.GetComponent<RectTransform>().anchoredPosition.y != 0f)
				{
					pos.y += this.GetComponent<RectTransform>().anchoredPosition.y;
					this.transform.localPosition = pos;
				}
				this.scrollbar.SetActive(true);
			}
		}
		else
		{
			// The cast drops z, so only x and y are compared.
			if ((Vector2)this.transform.localPosition != this.startPos)
			{
				moveTo(startPos, turnOnButton);
			}
		}
	}

	public void UpdateIndex()
	{
		int i = 1;
		foreach (RectTransform child in container)
		{
			Text rNo = child.GetComponent<ReportPanel>().reportNo;
			// The number comes from the sibling index, so the third child shows "3" whatever `i`
			// held before.
			i = child.GetSiblingIndex() + 1;
			rNo.text = i.ToString();
		}
	}

	/// <summary>
	/// The end callback for every slide; it also re-enables the reinforcement button.
	/// </summary>
	internal void turnOnButton()
	{
		this.clicker.interactable = true;
		coroutineRunning = false;
		UnitsTab.instance.reinforcementButton.interactable = true;
	}
}
