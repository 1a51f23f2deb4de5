/*
 * One line of a conversation graph. It holds its text, voice and follow-up answers, and turns the
 * raw text into a spoken version and a button version by filling in the address, random plates and
 * age.
 */
using System.Linq;
using System.Xml.Serialization;
using Call911.Managers;
using Call911.General;
using TouchScript.Gestures;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ConversationElement : Call911.GameLogic.ComplexEditorElement
{
    public AudioClip voice;
    [XmlIgnore]
    public bool isOperator = true;
    public Conversation conversation;

    public bool played;

    internal bool wasClicked;
    public ConversationElement cameHereFrom;

    public List<ConversationElement> answers = new List<ConversationElement>();
    public float chanceToPlay = 0.33f;
    internal string emotions;
    public string bgsound = string.Empty;
    internal AudioClip bgAudioClip;
    public float x;
    public float y;

    public ConversationElement(Conversation parent, string id)
    {
        // The placeholder text marks elements whose text was never set.
        text = "EMPTY ID: " + id;
        conversation = parent;
        this.id = id;
    }

    public string getConvText()
    {
        // The greedy pattern removes everything from the first { to the last }, so "Go {Ask} now"
        // becomes "Go  now".
        string convText = System.Text.RegularExpressions.Regex.Replace(text, @"\{.*\}", string.Empty); //removing buttontext

        convText = convText.Replace("[[ADDRESS]]", conversation.reportInstance.address);
        if (convText.Contains("[[PLATES]]")) convText = convText.Replace("[[PLATES]]", getRandomPlates());
        // Range's upper bound is exclusive, so ages run from 65 to 96.
        if (convText.Contains("[[AGE]]")) convText = convText.Replace("[[AGE]]", UnityEngine.Random.Range(65, 97).ToString());
        return convText;
    }

    private string getRandomPlates()
    {
        string chars = "ABCDEFGHJKLMNOPQRSTUVWXYZ";
        // Three letters from a 25-letter set without I, then a number from 100 to 99999, for
        // example KQZ4821.
        return string.Empty + chars[UnityEngine.Random.Range(0, 25)] + chars[UnityEngine.Random.Range(0, 25)] + chars[UnityEngine.Random.Range(0, 25)] + UnityEngine.Random.Range(100, 100000);
    }

    public string getButtonText()
    {
        // When braces are present, the whole line becomes the bracketed inner part, so "Go {Ask}
        // now" gives "[Ask]". Without braces the text is unchanged.
        string buttonText = System.Text.RegularExpressions.Regex.Replace(text, @".*\{(.*)\}.*", @"[$1]");

        if (buttonText == string.Empty) buttonText = text;
        buttonText = buttonText.Replace("[[ADDRESS]]", conversation.reportInstance.address);
        return buttonText;
    }

    public void addAnswerByAttribute(string ids)
    {
        if (ids != string.Empty && ids != "-1")
        {
            answers.Add(conversation.getElementByID(ids));
        }
    }

    internal void addAARs()
    {
        conversation.reportInstance.addReportEntryByID(this.addToAAR);
    }
}
