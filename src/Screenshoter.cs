/*
 * Saves a timestamped PNG screenshot into a Screenshots folder under persistent data when Print or
 * Home is pressed, or O inside the editor.
 */
using UnityEngine;
using System;

public class Screenshoter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

            if (Input.GetKeyDown(KeyCode.Print) || Input.GetKeyDown(KeyCode.Home)
                || (Application.isEditor && Input.GetKeyDown(KeyCode.O)) )
            {
                // Any exception while creating the folder or capturing is caught and dropped, so a
                // failed capture doesn't stop the frame.
                try
                {
                    string date = "911Operator_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
                    string screenShotPath = Application.persistentDataPath + "/Screenshots/" + date + ".png";
                    Debug.LogWarning("make screenshot: " + screenShotPath);
                    // CreateDirectory does nothing when the folder already exists.
                    System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Screenshots");
                    Application.CaptureScreenshot(screenShotPath);
                }
                catch (Exception e)
                {
                }
            }

    }
}
