/*
 * Runs a paged, snapping city picker on a ScrollRect and fills it with campaign city entries.
 * Entries are spawned into one of two containers. CheckMode picks the container for the current
 * career mode, and SetActiveContainer makes it the scroll content. setPagePostions then lays its
 * children out one width apart and records the matching snap positions. Buttons and drag callbacks
 * only choose a target page, and Update eases the container toward that stored position. Page
 * positions must be rebuilt whenever the active container or this object's width changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Call911.Assets;
using Call911.GameLogic;
using Call911.General;
using Call911.Managers;
using LocalizationEditor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CityWindow : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Container anchoredPosition that centres each page, indexed by page; rebuilt by
    /// setPagePostions.
    /// </summary>
    private List<Vector2> pagePositions = new List<Vector2>();
    public ScrollRect scrollRect;
    public RectTransform singleCitiesContainer;
    public RectTransform regularCareerCities;
    [SerializeField] private RectTransform activeContainer;

    public RectTransform ActiveContainer { get { return activeContainer; } }

    public Button prevButton;
    public Button nextButton;

    public int pageCount;
    public int currentPage;

    public int containerPoz;

    public int width;

    /// <summary>
    /// While true, Update eases the container toward lerpTo each frame.
    /// </summary>
    private bool lerp;
    private Vector2 lerpTo;

    public float decelerationRate = 10f;
    public float fastSwipeThresholdTime = 0.3f;
    public int fastSwipeThresholdDistance = 100;

    private bool _dragging;
    private float _timeStamp;
    private Vector2 _startPosition;
    /// <summary>
    /// Upper bound on swipe distance that still counts as a fast swipe; set to one page width.
    /// </summary>
    private int _fastSwipeThresholdMaxLimit;

    void Start()
    {
        nextButton.onClick.AddListener(NextPage);
        prevButton.onClick.AddListener(PrevPage);
        lerp = false;
    }

    void Update()
    {
        if (lerp)
        {
            // Moves a fraction of the remaining gap each frame, e.g. rate 10 at 60 fps gives t of
            // about 0.17; the cap at 1 makes a very long frame jump straight to the target.
            float t = Mathf.Min(decelerationRate * Time.deltaTime, 1);
            activeContainer.anchoredPosition = Vector2.Lerp(activeContainer.anchoredPosition, lerpTo, t);
            // Snaps once within 0.5 units (squared distance 0.25) and clears the ScrollRect's
            // velocity so inertia does not carry the content off the page.
            if (Vector2.SqrMagnitude(activeContainer.anchoredPosition - lerpTo) < 0.25f)
            {
                activeContainer.anchoredPosition = lerpTo;
                lerp = false;
                GetComponent<ScrollRect>().velocity = Vector2.zero;
            }
        }
    }

    private void PrevPage()
    {
        LerpToPage(currentPage - 1);
    }

    private void NextPage()
    {
        LerpToPage(currentPage + 1);
    }

    private void LerpToPage(int aPageIndex)
    {
        // Out-of-range requests, such as Prev on page 0, stay on the first or last page.
        aPageIndex = Mathf.Clamp(aPageIndex, 0, pageCount - 1);
        lerpTo = pagePositions[aPageIndex];
        lerp = true;

        currentPage = aPageIndex;
    }

    public int CurrentScreen()
    {
        // Maps the left offset to a page index: with containerPoz 1000 and 4 pages, an offset of
        // -600 gives 0.6*4 = 2.4, truncated to 2; the clamp keeps the result below pageCount.
        var absX = Math.Abs(activeContainer.offsetMin.x);
        absX = Mathf.Clamp(absX, 1, containerPoz - 1);
        var result = (absX/containerPoz)*pageCount;
        return (int) result;
    }

    public void setPagePostions()
    {
        int offsetX = 0, containerWidth = 0;

        // Each page is as wide as this object; e.g. width 800 and 3 pages give a 2400-wide
        // container, children at -800, 0 and 800, and snap positions 800, 0 and -800.
        width = (int) gameObject.GetComponent<RectTransform>().rect.width;
        offsetX = width/2;
        containerWidth = width*pageCount;

        _fastSwipeThresholdMaxLimit = width;

        Vector2 newSize = new Vector2(containerWidth, 0);
        activeContainer.sizeDelta = newSize;

        Vector2 newPosition = new Vector2(containerWidth/2, 0);
        activeContainer.anchoredPosition = newPosition;

        pagePositions.Clear();
        for (int i = 0; i < pageCount; i++)
        {
            // Needs at least pageCount children in the active container; SetActiveContainer
            // ensures this by setting pageCount from the child count.
            RectTransform child = activeContainer.GetChild(i).GetComponent<RectTransform>();
            Vector2 childPosition = new Vector2((i*width) - containerWidth/2 + offsetX, 0);
            child.anchoredPosition = childPosition;
            pagePositions.Add(-childPosition);
        }
    }

    public void SetPage(int aPageIndex)
    {
        aPageIndex = Mathf.Clamp(aPageIndex, 0, pageCount - 1);
        activeContainer.anchoredPosition = pagePositions[aPageIndex];
        currentPage = aPageIndex;
    }

    private int GetNearestPage()
    {
        //Based on distance from current position, find nearest page
        Vector2 currentPosition = activeContainer.anchoredPosition;

        // Squared distances are enough for comparison; ties keep the lower index, and an empty
        // list returns currentPage.
        float distance = float.MaxValue;
        int nearestPage = currentPage;

        for (int i = 0; i < pagePositions.Count; i++)
        {
            float testDist = Vector2.SqrMagnitude(currentPosition - pagePositions[i]);
            if (testDist < distance)
            {
                distance = testDist;
                nearestPage = i;
            }
        }

        return nearestPage;
    }

    
    public void OnBeginDrag(PointerEventData aEventData)
    {
        // Stops any running ease so Update does not fight the user's drag; clearing _dragging
        // makes the next OnDrag record a fresh start.
        lerp = false;
        _dragging = false;
    }

    public void OnEndDrag(PointerEventData aEventData)
    {
        //If fast swipe, then trigger pagination

        float xDiff = _startPosition.x - activeContainer.anchoredPosition.x;

        // A positive xDiff means the content moved left, which advances a page. A fast swipe must
        // end within fastSwipeThresholdTime of the first OnDrag and travel between
        // fastSwipeThresholdDistance and one page width; anything else snaps to the closest page.
        if (Time.unscaledTime - _timeStamp < fastSwipeThresholdTime &&
            Mathf.Abs(xDiff) > fastSwipeThresholdDistance &&
            Mathf.Abs(xDiff) < _fastSwipeThresholdMaxLimit)
        {
            if (xDiff > 0)
            {
                NextPage();
            }
            else
            {
                PrevPage();
            }
        }
        else
        {
            LerpToPage(GetNearestPage());
        }

        _dragging = false;
    }

    public void OnDrag(PointerEventData aEventData)
    {
        // Start time and position are captured on the first drag event only, for the swipe test in
        // OnEndDrag.
        if (!_dragging)
        {
            _dragging = true;
            _timeStamp = Time.unscaledTime;
            _startPosition = activeContainer.anchoredPosition;
        }
    }

    public void fillCampaignScreen()
    {
        // Every scenario gets a regular career entry; those whose city id is in citiesInSCR also
        // get a single-city entry.
        foreach (var scenario in PlayerProfileManager.profileInstance.campaign.levelList)
        {
            addRegularCityLevels(scenario.cityName, scenario);
            if (PlayerProfileManager.profileInstance.campaign.citiesInSCR.Contains(scenario.cityId)) addSingleCityRunWindow(scenario.cityName, scenario.cityId);
        }
    }

    private City spawnCareerCity(string cityName, string id)
    {
        
        var city = PrefabsDatabase.instance.Spawn("City").GetComponent<City>();
        city.cityName = cityName;
        city.cityId = id;
        city.checkiIfDownloaded();
        return city;
    }

    private void addSingleCityRunWindow(string cityName, string id)
    {
        var city = spawnCareerCity(cityName, id);
        city.singleCareerMode = true;
        // Setting the key lets LELocalize refresh the text on later language changes, while the
        // line below fills it in now.
        var key = "career.citydesc." + id;
        city.description.GetComponent<LELocalize>().localized_string_key = key;
        city.description.text = LEManager.Get(key);

        city.transform.SetParent(singleCitiesContainer, false);
        // Makes sure a per-city folder exists under oneCityDirectory for single-city runs.
        var dir = Path.Combine(PlayerProfileManager.oneCityDirectory, id);
        if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
    }

    public void addRegularCityLevels(string cityname, Scenario scenario)
    {
        var city = spawnCareerCity(cityname, scenario.cityId);
        city.singleCareerMode = false;
        // Links the scenario and the entry both ways, so the scenario can reach its menu element,
        // e.g. to lock it.
        scenario.menuUIelement = city;
        city.scenario = scenario;
        if (scenario.locked) scenario.menuUIelement.lockImg();
        city.transform.SetParent(regularCareerCities, false);
    }

    
    public void resetWidth()
    {
        pageCount = 0;
        // Stretches the container over its parent with zero offsets and no pages, undoing the
        // sizing done by setPagePostions.
        activeContainer.anchorMin = new Vector2(0, 0);
        activeContainer.anchorMax = new Vector2(1, 1);
        activeContainer.pivot = new Vector2(0.5f, 0.5f);
        activeContainer.offsetMin = new Vector2(0, 0);
        activeContainer.offsetMax = new Vector2(0, 0);
    }

    internal void CheckMode()
    {
        // Single-city mode shows the single-city container; every other mode shows the regular
        // cities and refreshes the city description.
        if (LevelData.careerMode != CareerModes.SINGLECITY)
        {
            GUIMenuManager.instance.setCityDescription();
            SetActiveContainer(regularCareerCities);
        }
        else
        {
            SetActiveContainer(singleCitiesContainer);
        }
        // Each entry in the container now shown re-checks its saves.
        foreach (RectTransform city in activeContainer)
        {
            city.GetComponent<City>().CheckSaves();
        }
    }
    
    private void SetActiveContainer(RectTransform container)
    {
        // The previous container is hidden only if it differs from the new one, so reselecting the
        // same container keeps it visible.
        if(activeContainer != null && activeContainer != container) activeContainer.gameObject.SetActive(false);
        activeContainer = container;
        scrollRect.content = container;
        pageCount = scrollRect.content.childCount;
        // Page layout is recomputed from the new child count before the container is shown.
        setPagePostions();
        activeContainer.gameObject.SetActive(true);
    }
}
