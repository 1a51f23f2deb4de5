/*
 * Interprets semicolon-separated action scripts that run when conversations or scene elements
 * finish. Both entry points strip all whitespace, lowercase the text and pass each action to
 * checkAction on its own, logging an action that throws without stopping the rest. checkAction
 * tests exact keywords first and substrings after, so the order of its branches decides which
 * handler takes an action.
 */
using System;
using Call911.Managers;
using Call911.General;
using Call911.GameLogic;
using UnityEngine;
using System.Text.RegularExpressions;

class OnEndParser
{

    /// <summary>
    /// Conversation path: the report comes from the panel's conversation when a panel is given,
    /// otherwise from ri.
    /// </summary>
    internal static void parse(string onFinishStr, TalkDetailsPanel talkDetailsPanel, ReportInstance ri = null)
    {
        if (string.IsNullOrEmpty(onFinishStr))
            return;

        // Example: "bgsound = x ; actionHangup" becomes the actions "bgsound=x" and
        // "actionhangup".
        onFinishStr = Regex.Replace(onFinishStr, @"\s+", string.Empty).ToLower();

        var actions = onFinishStr.Split(';');

        foreach (string prop in actions)
        {
            try
            {
                if (talkDetailsPanel != null)
                    checkAction(prop, talkDetailsPanel.conversation.reportInstance, talkDetailsPanel);
                else
                    checkAction(prop, ri, talkDetailsPanel);
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to set property: " + prop + "\n" + e);
            }
        }
    }

    /// <summary>
    /// Scene path: no panel is passed, and caller handles actions whose element id is empty.
    /// </summary>
    internal static void executeSceneActions(string onFinishStr, EventScene eventScene, EventElement caller)
    {
        if (string.IsNullOrEmpty(onFinishStr))
            return;

        onFinishStr = Regex.Replace(onFinishStr, @"\s+", string.Empty).ToLower();

        var actions = onFinishStr.Split(';');

        foreach (string prop in actions)
        {
            try
            {
                checkAction(prop, eventScene.reportInstance, null, caller);
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to set property: " + prop + "\n" + e);
            }
        }
    }

    /// <summary>
    /// Splits at the first dot: "door.open" sets parameter "open" on element door, while ".open"
    /// has an empty id and goes to caller; with an empty id and no caller only an error is logged.
    /// </summary>
    public static void executeSceneAction(string prop, EventScene eventScene, EventElement caller = null)
    {
        if (string.IsNullOrEmpty(prop))
            return;

        string elementId = prop.Substring(0, prop.IndexOf(".")).ToLower();

        if (elementId != string.Empty)
        {
            eventScene.getElement(elementId).setParameter(prop.Substring(prop.IndexOf(".") + 1));
        }
        else if (caller != null)
        {
            elementId = caller.id;
            caller.setParameter(prop.Substring(prop.IndexOf(".") + 1));
        }
        else
        {
            Debug.LogError("shouldnt happen");
        }
    }

    private static void checkAction(string prop, ReportInstance ri, TalkDetailsPanel talkDetailsPanel, EventElement caller = null)
    {
        Debug.Log("exec action: " + prop);

        if (prop == string.Empty)
            return;

        // Scene actions arrive without a panel, so the report window's panel is used when one
        // exists.
        if (talkDetailsPanel == null && ri != null && ri.reportWindow != null)
        {
            talkDetailsPanel = ri.reportWindow.talkDetailsPanel;
        }

        if (prop == "actionhangup")
        {
            talkDetailsPanel.actionHangup();
        }
        else if (prop == "actionsetlocation")
        {
            talkDetailsPanel.actionSetLocation();
        }
        else if (prop == "bombeffect")
        {
            ri.eventScene.executeBombEffect();
        }
        else if (prop.Contains("nguardfailed"))
        {
            GameManager.instance.StartCoroutine(ScenarioEvent.failedScenario(ri));
        }
        else if (prop.Contains("det6support"))
        {
            ScenarioEventBigfire sce = GameManager.instance.levelData.scenarioEvent as ScenarioEventBigfire;
            GameManager.instance.StartCoroutine(GameManager.instance.levelData.scenarioEvent.callSupport(4, "ve_firetruck", true, sce.fireRepInstance.eventScene.reportBase));
        }
        else if (prop.Contains("."))
        {
            executeSceneAction(prop, ri.eventScene, caller);
        }
        else if (prop.Contains("->"))
        {
            string id_option = prop.Substring(0, prop.IndexOf("->"));

            if (!talkDetailsPanel.conversation.lce.ContainsKey(id_option))
            {
                Debug.LogError("No dialogOption id: " + id_option);
            }
            else
            {
                int start_option_bool = prop.IndexOf("=") + 1;
                talkDetailsPanel.conversation.lce[id_option].wasClicked = !bool.Parse(prop.Substring(start_option_bool));
            }
        }
        else if (prop.Contains("="))
        {
            // The value is everything after the first '=', which also suits '+=': in "onignore+=2"
            // it is "2".
            int valueStart = prop.IndexOf("=") + 1;

            // Substring tests in which the first match wins, so a key containing an earlier
            // keyword lands in that branch.
            if (prop.Contains("achiv"))
            {
                AchievementManager.instance.unlockAchievement("achiv_" + prop.Substring(valueStart));
            }
            else if (prop.Contains("opinioneffect"))
            {
                var value = float.Parse(prop.Substring(valueStart));

                // '+=' adds to the final opinion. A plain '=' replaces it and records its absolute
                // value as the largest: always on the first set in the conversation, later only
                // when larger. Example: =-3 then =2 keeps 3.
                if (prop.Contains("+="))
                {
                    ri.finalOpinion += value;
                    ri.setBiggerFinalOpinionEVER();
                }
                else
                {
                    ri.finalOpinion = value;

                    var valueAbs = Math.Abs(value);
                    if (!ri.conversation.opinionSettedUp)
                    {
                        ri.setValueFinalOpinionEver(valueAbs);
                        ri.conversation.opinionSettedUp = true;
                    }
                    else if (ri.getFinalOpinionEVER() < valueAbs)
                    {
                        ri.setValueFinalOpinionEver(valueAbs);
                    }
                }
            }
            else if (prop.Contains("onignore"))
            {
                var value = float.Parse(prop.Substring(valueStart));
                if (prop.Contains("+="))
                {
                    ri.onIgnoreOpinion += value;
                }
                else
                {
                    ri.onIgnoreOpinion = value;
                }
                // Marks the ignore opinion as explicitly set, for either form.
                ri.onIgnoreOpinionSet = true;
            }
            else if (prop.Contains("speed"))
            {
                // Stored divided by SPEED_DIVIDOR on the report type and on the scene follower; a
                // positive value marks the report as already on the run and restarts movement when
                // a report base exists.
                var speedValue = float.Parse(prop.Substring(valueStart));
                ri.ofType.maxSpeed = speedValue / GameManager.SPEED_DIVIDOR;
                ri.ofType.onRunAlready = (speedValue > 0) ? 1 : 0;

                if (ri.eventScene.reportBase)
                {
                    ri.eventScene.reportBase.Follower.maxSpeed = speedValue / GameManager.SPEED_DIVIDOR;
                    ri.eventScene.reportBase.startMove();
                }
            }
            else if (prop.Contains("dir"))
            {
                var dirValue = prop.Substring(valueStart);
            }
            else if (prop.Contains("bgsound"))
            {
                var soundValue = prop.Substring(valueStart);
                talkDetailsPanel.setBackgroundSound(soundValue, 0);
            }
            else if (prop.Contains("type"))
            {
                Debug.Log("Type parse ignored");
            }
            else if (prop.Contains("searcharea"))
            {
                // searcharea and searchwork need integers; otherwise int.Parse throws and the
                // caller logs the action.
                ri.ofType.searchArea = int.Parse(prop.Substring(valueStart));
            }
            else if (prop.Contains("searchwork"))
            {
                ri.ofType.searchWork = int.Parse(prop.Substring(valueStart));
            }
        }
        else
            Debug.LogWarning("unknown action: " + prop);

    }
}
