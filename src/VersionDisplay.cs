/*
 * Fills this Text with the game title and the version from PreferencesEdit, then appends a short
 * tag for each DLC that GameContent reports as present, in the fixed order FR, SR, ELM, SaR.
 */
using Call911.General;
using UnityEngine;
using UnityEngine.UI;

public class VersionDisplay : MonoBehaviour
{

    void Start()
    {
        GetComponent<Text>().text = "911 OPERATOR\nv: " + PreferencesEdit.instance.gameVersion;
        if (GameContent.instance.hasDLCFirstResponse())
        {
            GetComponent<Text>().text += " +FR";
        }
        if (GameContent.instance.hasDLCSpecialResources())
        {
            GetComponent<Text>().text += " +SR";
        }
        if (GameContent.instance.hasDLCELM())
        {
            GetComponent<Text>().text += " +ELM";
        }
        if (GameContent.instance.hasDLCSaR())
        {
            GetComponent<Text>().text += " +SaR";
        }
    }

    void Update()
    {

    }
}
