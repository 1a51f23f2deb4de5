/*
 * On Awake, asks the menu manager to gather the available languages.
 */
using LocalizationEditor;
using UnityEngine;
using UnityEngine.UI;
using Call911.General;
using Call911.GUI;
using Call911.Managers;

public class LanguagePanel : BaseWindow
{
	void Awake()
	{
		GUIMenuManager.instance.GetLanguages();
	}
}
