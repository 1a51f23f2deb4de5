/*
 * On click, checks maps for the tagged city when it has an id, otherwise runs the translator check
 * by name; both run as coroutines here.
 */
using Call911.General;
using UnityEngine;
using UnityEngine.UI;

public class DetectedCityTag : MonoBehaviour
{
	public string cityId;
	public string cityName;
	public int population;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(chooseCity);
	}

	public void chooseCity()
	{
		if (cityId != null)
			StartCoroutine(MapDownloader.instance.checkMaps(cityId, cityName));
		else
		{
			StartCoroutine(MapDownloader.instance.checkTranslator(cityName));
		}
	}
}
