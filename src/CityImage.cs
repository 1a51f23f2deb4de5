using UnityEngine;
using Call911.General;
using UnityEngine.UI;

public class CityImage : Singleton<CityImage> {

    public Text text;
    public Image dest;

    public Sprite defaultLoader;

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Shows the pressed button's city name and sprite in the briefing text and image.
    /// </summary>
    internal void setCity(CityButton cityButton)
    {
        text.text = cityButton.cityName;
        dest.sprite = cityButton.citySprite;
    }
}
