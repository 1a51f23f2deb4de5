/*
 * Component that only holds an EventCriminal reference; no behaviour of its own.
 */
using Call911.GameLogic;
using UnityEngine;

public class CriminalDebugger : MonoBehaviour
{
    public EventCriminal criminal;
}
