/*
 * Runs one phone conversation inside the details panel. startConversation sets up the audio and
 * prints the first element. Each printed line is typed out by the animateText coroutine. When a
 * line finishes, printFinish calls getNext: after an operator line it picks a weighted random
 * caller reply, otherwise it spawns option buttons, and optionChosen prints the picked element.
 * Update crossfades the two background sources, shows a jittered location readout while the call
 * is being localized, and counts silent time to print reminders and finally ignore the call.
 * currentElement, conversation.rolling and countTime are the state these methods share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Call911.Managers;
using Assets.Scripts.Utils;
using Call911.Assets;
using Call911.GUI;
using Call911.Report;
using LocalizationEditor;
using Call911.General;

public class TalkDetailsPanel : DetailsPanel
{
    public ScrollRect scrollArea;

    public Conversation conversation;

    ConversationElement currentElement;
    public AudioClip background;

    AudioSource BcgAudioSource;
    AudioSource BcgAudioSource2;
    AudioSource CurrentBcgAudioSource;

    public AudioSource QuoteAudioSource;
    AudioMixerSnapshot mumbleSnap;
    public List<AudioMixerSnapshot> mumbleSnaps;
    public AudioMixerSnapshot clearSnap;
    Coroutine printingCoroutine;
    public bool countTime = false;
    float noAnswerFor;
    string reminderID = "reminder";

    public Text convText;
    bool skipOption = false;

    [SerializeField]
    private Transform options,
                     reminderText;

    [SerializeField]
    private RectTransform optionsRectTransform;

    [SerializeField]
    private GameObject optionsScrollbar;

    /// <summary>
    /// Needs mumbleSnaps to hold at least five snapshots, because Random.Range(0, 5) returns an int
    /// from 0 to 4. Call it before startConversation, since mumble() reads conversation.id.
    /// </summary>
    public void setConversationFor(Conversation conv)
    {
        conversation = conv;
        if (mumble())
        {
            mumbleSnap = mumbleSnaps[UnityEngine.Random.Range(0, 5)];
        }
        else
        {
            mumbleSnap = clearSnap;
        }
    }

    /// <summary>
    /// True only when the muffle preference is on and the id starts with "gen", except "gen12". For
    /// example "gen3" gives true. The length check keeps Substring from throwing on an id such as
    /// "ge".
    /// </summary>
    bool mumble()
    {
        return Call911.General.Singleton<PreferencesEdit>.instance.muffleDialogs
        && conversation.id.Length >= 3 && conversation.id.Substring(0, 3).Equals("gen")
        && !conversation.id.Equals("gen12");
    }

    // Update is called once per frame
    void Update()
    {
        if (conversation == null) { return; }
        // Game time must be advancing (delta > 0). Each coordinate gets a fresh random offset of
        // up to ±0.01 every frame and is shown with six decimals.
        if (conversation.timeLeftToLocalize > 0 && GameManager.instance.getGameTimeDelta() > 0)
        {
            mainFrame.addressPanel.slider.value = conversation.getLocalizingProgres();
            string lat = (conversation.reportInstance.lat + UnityEngine.Random.Range(-0.01f, 0.01f)).ToString("F6");
            string lon = (conversation.reportInstance.lon + UnityEngine.Random.Range(-0.01f, 0.01f)).ToString("F6");
            mainFrame.addressPanel.lonlat.text = "lat: " + lat + " lon: " + lon;
        }


        // Crossfade: the current background source gains 2 volume per second while the other loses
        // 2, so a switch finishes in about half a second. Unity clamps the volume to the 0..1
        // range.
        CurrentBcgAudioSource.volume += Time.deltaTime * 2;
        if (BcgAudioSource2==CurrentBcgAudioSource)
        {
            BcgAudioSource.volume -= Time.deltaTime * 2;
        }
        else
        {
            BcgAudioSource2.volume -= Time.deltaTime * 2;
        }


        if (countTime)
        {
            float dt = GameManager.instance.getGameTimeDelta();
            // dt stays 0 while game time is stopped; otherwise the frame's Time.deltaTime replaces
            // the game delta.
            if (dt > 0) { dt = Time.deltaTime; }


            if (!QuoteAudioSource.isPlaying && !Preferences.selfTalk)
            {
                // Each 6 seconds of silence advances one step: reminder, then reminder2, then
                // reminder3, which ignores the call. While a tutorial is on, reminder2 loops back
                // to reminder instead. With the tutorial off, the call times out after about 18
                // silent seconds.
                if ((noAnswerFor += dt) > 6)
                {
                    if (reminderID == "reminder")
                    {
                        // register is false, so the reminder does not become currentElement, and
                        // printFinish will not call getNext; the existing options stay on screen.
                        printCaller(conversation.getElementByID(reminderID), false);
                        reminderID = "reminder2";
                    }
                    else if (reminderID == "reminder2")
                    {
                        printCaller(conversation.getElementByID(reminderID), false);
                        if (TutorialManager.instance.state != TutorialManager.TUTORIAL_PHASE.OFF)
                        {
                            reminderID = "reminder";
                        }
                        else
                        {
                            reminderID = "reminder3";
                        }

                    }
                    else
                    {
                        if (reminderID == "reminder3")
                        {
                            ignoreConversation();
                            conversation.reportInstance.wayResolved = Call911.GameLogic.ReportInstance.ResolveType.TIMEOUT;
                        }
                    }
                    noAnswerFor = 0;
                }
            }
        }
    }

    void Start()
    {
        convText.text = string.Empty;

        if (mainFrame != null)
        {
            mainFrame.addressPanel.setLocalizer();
        }

        // Clicking the text area skips the line currently being typed.
        scrollArea.GetComponent<Button>().onClick.AddListener(skipDialog);
    }

    void skipDialog()
    {
        // Skipping is only allowed while the call is rolling and no tutorial is active.
        // animateText reads skipOption and jumps 4 characters per step, while pitch 5 makes the
        // voice clip end sooner so the wait for audio ends too.
        if (conversation.rolling && TutorialManager.instance.state == TutorialManager.TUTORIAL_PHASE.OFF)
        {
            skipOption = true;
            QuoteAudioSource.pitch = 5f;

            // speed up game
            Call911.General.Singleton<GameManager>.instance.SetTimeSpeedMx(1f, true);
        }
    }

    /// <summary>
    /// Reports the wait in milliseconds, so 6.5 seconds becomes 6500. currentElement must already
    /// be set. The hang-up runs before endConversation, and the report reaction comes last.
    /// </summary>
    public void ignoreConversation()
    {
        Debug.LogWarning("ignoreConversation");
        TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.IGNORE);
        GoogleAnalyticsV3.getInstance().LogEvent("DIALOG_" + conversation.id, "IGNORED", currentElement.id, (long)(noAnswerFor * 1000f));
        GameManager.instance.unlocalizedCalls.Remove(conversation);
        actionHangup();
        endConversation();
        conversation.reportInstance.ReactionIgnore();
    }
    /// <summary>
    /// Only clears state and refreshes tabs; it does not stop audio or coroutines, which is done by
    /// actionHangup.
    /// </summary>
    public void endConversation()
    {
        GameManager.instance.hideDisplayed();
        conversation.rolling = false;
        countTime = false;
        mainFrame.setTabs();
    }

    /// <summary>
    /// Each call adds three new AudioSource components. Both background sources go to the first
    /// "sfxGame" mixer group and the voice source to "sfxGameDialogue". The first background clip
    /// name is built from the id, so "gen3" gives "cgen3_0", and it starts at full volume.
    /// </summary>
    public void startConversation()
    {
        RadioControllerNew.instance.mute();
        Call911.General.Singleton<GameManager>.instance.SetTimeSpeedMx(0.2f, true);
        convText.text = string.Empty;
        clearOptions();
        BcgAudioSource = gameObject.AddComponent<AudioSource>();
        AudioMixer mixer = Resources.Load("MasterMixer") as AudioMixer;
        BcgAudioSource.outputAudioMixerGroup = mixer.FindMatchingGroups("sfxGame")[0];

        BcgAudioSource2 = gameObject.AddComponent<AudioSource>();
        BcgAudioSource2.outputAudioMixerGroup = mixer.FindMatchingGroups("sfxGame")[0];

        setBackgroundSound("c" + conversation.id + "_0", 1f);

        QuoteAudioSource = gameObject.AddComponent<AudioSource>();
        QuoteAudioSource.outputAudioMixerGroup = mixer.FindMatchingGroups("sfxGameDialogue")[0];
        QuoteAudioSource.playOnAwake = false;

        conversation.rolling = true;
        if (conversation.start.isOperator)
        {
            printOperator(conversation.start);
        }
        else
        {
            printCaller(conversation.start);
        }

    }

    /// <summary>
    /// Switches between the two background sources so that Update fades the new clip in from
    /// startvol while the previous one fades out. On the first call CurrentBcgAudioSource is null,
    /// so the first clip goes to BcgAudioSource.
    /// </summary>
    internal void setBackgroundSound(string filename, float startvol=0)
    {
        if (CurrentBcgAudioSource!=BcgAudioSource)
        {
            CurrentBcgAudioSource = BcgAudioSource;
        }
        else
        {
            CurrentBcgAudioSource = BcgAudioSource2;
        }

        CurrentBcgAudioSource.volume=startvol;

        
        CurrentBcgAudioSource.clip = ResourcesLoader.getAudioClip(filename, conversation.loadedFromPath);
        CurrentBcgAudioSource.loop = true;
        CurrentBcgAudioSource.Play();
        CurrentBcgAudioSource.playOnAwake = false;
    }

    public void printCaller(ConversationElement ce, bool register = true)
    {
        // Recording the cameHereFrom back-link is what lets a "back" answer in setOptions find
        // earlier choices.
        if (register) 
        { 
            ce.cameHereFrom = currentElement;
            currentElement = ce;
        }
        setQuoteAudio(ce);
        printQuote(ce.getConvText(), true, QuoteAudioSource.clip, register);
    }

    /// <summary>
    /// Operator lines are always recorded. Setting wasClicked hides the element from later option
    /// lists and from getNext's random pick. The mute preference clears the element's voice for
    /// good, so typing uses the default speed.
    /// </summary>
    void printOperator(ConversationElement ce)
    {
        ce.cameHereFrom = currentElement;
        currentElement = ce;

        ce.wasClicked = true;

        if (PreferencesEdit.instance.muteOperator) { ce.voice = null; }
        
        setQuoteAudio(ce);
        printQuote(ce.getConvText(), false, QuoteAudioSource.clip, true);
        countTime = false;
    }

    void setQuoteAudio(ConversationElement ce)
    {
        // When muffling, operator lines use the clear snapshot and caller lines the muffled one,
        // each with a 0.1 s transition.
        if (mumble())
        {
            if (ce.isOperator)
            {
                clearSnap.TransitionTo(.1f);
            }
            else
            {
                mumbleSnap.TransitionTo(.1f);
            }
        }
        
        QuoteAudioSource.clip = ce.voice;
        // Undoes the pitch raised by skipDialog, so each new line plays at normal speed.
        if (QuoteAudioSource.pitch != 1f) { QuoteAudioSource.pitch = 1.0f; }
        if (QuoteAudioSource.clip != null)
        {
            QuoteAudioSource.Play();
        }

        // A non-empty bgsound switches the background, with the new clip starting silent and faded
        // in by Update.
        if (ce.bgsound != string.Empty)
        {
            setBackgroundSound(ce.bgsound, 0);
        }
    }

    public void printQuote(string text, bool red, AudioClip aclip, bool register)
    {
        text = "- " + text + "\n";
        float time = 0;
        // With no clip the duration stays 0, and animateText falls back to 0.03 s per character.
        if (aclip != null) { time = aclip.length; }
        Debug.Log("PRINT for: " + text);
        // Stops the earlier typing coroutine so that two coroutines never write convText at the
        // same time.
        if (printingCoroutine != null)
        {
            StopCoroutine(printingCoroutine);
            conversation.wholeText += "...\n";
        }
        printingCoroutine = StartCoroutine(animateText(text, red, time, register));
    }

    /// <summary>
    /// Spawns one TalkButton for each answer that has not been clicked and is not already shown. A
    /// "back" answer adds the answers of the element two steps back in the cameHereFrom chain, so
    /// both back-links must be set. The duplicate check keeps that recursion from adding the same
    /// button twice.
    /// </summary>
    private void setOptions(ConversationElement element)
    {
        foreach (ConversationElement ce in element.answers)
        {
            if (ce.wasClicked)
            {
                continue;
            }
            if (ce.id == "back")
            {
                Debug.Log("conversation BACK element!");
                setOptions(element.cameHereFrom.cameHereFrom);
                continue;
            }
            bool alreadyDone = false;
            foreach (Transform child in options.transform)
            {
                if (child.GetComponent<TalkButton>().getElement() == ce)
                {
                    alreadyDone = true;
                }
            }
            if (alreadyDone) { continue; }
            GameObject go = PrefabsDatabase.instance.Spawn("TalkButton");
            go.GetComponent<TalkButton>().setOption(ce, this);
            go.transform.SetParent(options);
            go.transform.localScale = Vector3.one;
        }
    }

    private void setOptionsScrollRectState(bool value)
    {
        // Turning scrolling off also resets the view to the top (normalized position 1).
        if (!value)
            optionsRectTransform.gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

        optionsScrollbar.SetActive(value);
        optionsRectTransform.gameObject.GetComponent<ScrollRect>().enabled = value;
    }

    private void clearOptions()
    {
        foreach (Transform child in options.transform)
        {
            PrefabsDatabase.instance.Despawn(child.gameObject);
        }
    }

    /// <summary>
    /// Buttons are cleared after printing starts. The new line is typed by a coroutine, so the next
    /// getNext runs only after this cleanup.
    /// </summary>
    public void optionChosen(ConversationElement element)
    {
        GoogleAnalyticsV3.getInstance().LogEvent("DIALOG_" + conversation.id, element.id, element.getButtonText(), 0);
        GameManager.instance.SetTimeSpeedMx(0.2f, true);
        if (element.isOperator)
        {
            printOperator(element);
        }
        else
        {
            printCaller(element);
        }
        clearOptions();
        setOptionsScrollRectState(false);
    }

    void printFinish(bool register)
    {
        // Only recorded lines run end actions and move on. rolling is checked after the end
        // action, so the dialog advances only if the call is still running then.
        if (register)
        {
            if (currentElement.actionOnEnd != null)
            {
                OnEndParser.parse(currentElement.actionOnEnd, this, null);
                currentElement.addAARs();
            }
            if (conversation.rolling)
            {
                getNext();
            }
        }
    }

    void startCounting()
    {
        noAnswerFor = 0;
        countTime = true;
        reminderID = "reminder";
    }

    /// <summary>
    /// Weighted pick among unclicked answers. With chances 1 and 3 the sum is 4; a roll of 2.5
    /// passes the first answer (running total 1) and picks the second (running total 4 &gt; 2.5).
    /// </summary>
    public void getNext()
    {
        if (currentElement.isOperator && currentElement.answers.Count> 0 && !Preferences.selfTalk)
        {
            List<ConversationElement> tempAns = new List<ConversationElement>(currentElement.answers);
            float sumOfChances = 0f;
            foreach (ConversationElement ce in currentElement.answers)
            {
                if (!ce.wasClicked)
                {
                    sumOfChances += ce.chanceToPlay;
                }
                else
                {
                    tempAns.Remove(ce);
                }
            }
            float decide = UnityEngine.Random.Range(0f, sumOfChances);
            Debug.Log("Randomized answer : "+decide+" of "+sumOfChances);
            sumOfChances = 0f;
            foreach (ConversationElement ce in tempAns)
            {
                sumOfChances += ce.chanceToPlay;
                if (sumOfChances > decide)
                {
                    printCaller(ce);
                    break;
                }
            }
        }
        else
        {
            // After a caller line, or while selfTalk is on, the player answers. One option with
            // autoOneAnswer is clicked automatically, no options prints the "end" operator
            // element, and otherwise the silence counter starts.
            setOptions(currentElement);
            if (options.childCount == 1 && Preferences.autoOneAnswer)
            {
                options.GetComponentInChildren<TalkButton>().optionChosen();
            }
            else
            {
                if (options.childCount == 0)
                {
                    printOperator(conversation.lce["end"]);
                }
                else
                {
                    startCounting();
                    TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.FIRSTOPTION);
                }
            }
        }
        setOptionsHeight();
    }

    private void setOptionsHeight()
    {
        // The layout is rebuilt first so the child rects hold their real heights before measuring.
        LayoutRebuilder.ForceRebuildLayoutImmediate(options.GetComponent<RectTransform>());
        float space = options.GetComponent<VerticalLayoutGroup>().spacing;
        float requestedHeight = 0f;
        float maxChildHeight = 0f;
        foreach (RectTransform child in options.transform)
        {
            if (child.rect.height > maxChildHeight)
                maxChildHeight = child.rect.height;
        }

        // With 3 buttons of height 50 and spacing 10, the request is 170. In a 300-high panel each
        // button grows to (300 - 20) / 3 ≈ 93.3. If the request is taller than the panel,
        // scrolling is turned on and every button keeps the tallest height.
        requestedHeight = maxChildHeight * options.childCount + (options.childCount - 1) * space;

        if (requestedHeight < optionsRectTransform.rect.height)
            maxChildHeight = (optionsRectTransform.rect.height - (options.childCount - 1) * space) / options.childCount;
        else
        {
            setOptionsScrollRectState(true);
        }

        for (int i = 0; i < options.childCount; ++i)
        {
            options.GetChild(i).GetComponent<LayoutElement>().preferredHeight = maxChildHeight;
        }
    }

    private IEnumerator animateText(string strComplete, bool inRed = false, float totalTime = 0, bool register = true)
    {
        int i = 0;
        skipOption = false;
        float timePerChar = 0.03f;
        if (totalTime != 0 && strComplete.Length > 0)
        {
            // Spreads the clip over the text, so a 3 s clip over 60 characters gives 0.05 s per
            // character.
            timePerChar = totalTime / strComplete.Length;
        }

        string currentQuoteProgress = string.Empty;
        // Saves everything already shown, including a part-typed earlier line, as the fixed prefix
        // each step appends to.
        conversation.wholeText = convText.text;

        float ts = Time.time;
        if (PreferencesEdit.instance.quickQuotes)
        {
            // quickQuotes starts at the last character, so the line appears within one or two
            // steps.
            i = strComplete.Length - 1;
            currentQuoteProgress = strComplete.Substring(0, i);
        }
        while (i <= strComplete.Length)
        {
            while (GameManager.instance.IsGamePaused()) { yield return null; }
            if (!conversation.rolling) { yield break; }
            if (skipOption)
            {
                // Skipping adds 4 characters per step. It stops at the second-to-last character
                // and clears the flag, so the loop then ends normally.
                i += 4;
                if (i >= strComplete.Length)
                {
                    i = strComplete.Length - 1;
                    skipOption = false; 
                }
            }
            currentQuoteProgress = strComplete.Substring(0, i++);
            string temp = currentQuoteProgress;
            
            if (inRed)
            {
                temp = "<color=#ff7777ff>" + currentQuoteProgress + "</color>";
            }

            convText.text = conversation.wholeText + temp;

            scrollArea.verticalNormalizedPosition = 0f;
            // Subtracts the time already spent since the last step, so slow frames do not stretch
            // the line beyond its clip length.
            float td = timePerChar - (Time.time - ts);
            ts = Time.time;
            if (td > 0)
            {
                yield return new WaitForSeconds(td);
            }
            else
            {
                yield return null;
            }
        }
        // Waits seven more character intervals, then for the voice clip to end, before the line
        // counts as finished.
        yield return new WaitForSeconds(timePerChar * 7);
        while (QuoteAudioSource.isPlaying && !PreferencesEdit.instance.quickQuotes)
        {
            yield return null;
        }
        conversation.wholeText = convText.text;
        printFinish(register);
        // Brings the speed back to 0.2 after a skip set it to 1, except in the CALL and
        // CONVERSATION tutorial phases.
        if (conversation.rolling && Call911.General.Singleton<GameManager>.instance.getTimeMultiplexer() != 0.2f 
            && TutorialManager.instance.state != TutorialManager.TUTORIAL_PHASE.CALL                        
            && TutorialManager.instance.state != TutorialManager.TUTORIAL_PHASE.CONVERSATION)
        {
            // slow down game
            Call911.General.Singleton<GameManager>.instance.SetTimeSpeedMx(0.2f, true);
        }
    }

    public void actionHangup()
    {
        Debug.LogWarning("actionHangup!");
        clearOptions();
        TutorialManager.instance.notifyAction(TutorialManager.TUTORIALACTION.CONVERSATIONEND);
        // Stopping all coroutines halts typing, so printFinish and getNext never run for the
        // interrupted line.
        StopAllCoroutines();
        convText.text += "\n" + LEManager.Get("TalkDetailsPanel.Title.ConversationEnd");
        Call911.General.Singleton<GameManager>.instance.SetTimeSpeedMx(GameManager.instance.lastTimeSpeed, false);
        scrollArea.verticalNormalizedPosition = 0;
        BcgAudioSource.Stop();
        BcgAudioSource2.Stop();
        conversation.rolling = false;
        checkCloseButtons();
        countTime = false;
        RadioControllerNew.instance.play();
    }

    public void checkCloseButtons()
    {
        // actionHangup and actionSetLocation both call this. The close buttons appear only once
        // the call has ended and the location has been set, whichever of the two happens last.
        if (conversation.timeLeftToLocalize <= 0 && !conversation.rolling)
        {
            mainFrame.btWait.gameObject.SetActive(true);
            mainFrame.btWait.onClick.AddListener(hidePanel);
            mainFrame.btClose.onClick.AddListener(hidePanel);
            mainFrame.btClose.gameObject.SetActive(true);
        }
    }

    internal void remind()
    {
        // remind by animation
        foreach (Transform child in options.transform)
        {
            // Only buttons that have an Animator flash.
            if (child.GetComponent<Animator>())
            {
                child.GetComponent<Animator>().Play("FlashingTalkButton");
            }
        }
        reminderText.GetComponentInChildren<Animator>().Play("ConvReminder");
    }

    public void hidePanel()
    {
        mainFrame.hidePanel();
    }

    public void actionSetLocation()
    {

        // A report base that already exists means the location was set before, so nothing is
        // repeated.
        if (conversation.reportInstance.eventScene.reportBase != null)
        { return; }

        GameManager.instance.unlocalizedCalls.Remove(conversation);
        // Zero time left stops Update's jittered coordinate readout and lets checkCloseButtons
        // pass.
        conversation.timeLeftToLocalize = 0;
        // A search area of 0 places a single report marker and has the camera follow it. A larger
        // area creates a search and selects it instead.
        if (conversation.reportInstance.ofType.searchArea==0)
        {
            var rbase = GameManager.instance.createReportBase(conversation.reportInstance);
            rbase.GetComponent<ReportVisual>().blink();
            CameraWork.instance.follow(rbase.transform, false);
        }
        mainFrame.addressPanel.setAddress(conversation.reportInstance);


        if (GameContent.instance.hasDLCFirstResponse())
        {
            mainFrame.btCallAll.gameObject.SetActive(true);
        }

        checkCloseButtons();

        if (conversation.reportInstance.ofType.searchArea > 0 )
        {
            GameManager.instance.selectSearch(GameManager.instance.reportGenerator.createSearch(conversation.reportInstance));
        }
    }
}
