/*
 * Component that only holds an EventElement reference; no behaviour of its own.
 */
using Call911.GameLogic;
using UnityEngine;

public class ElementDebugger : MonoBehaviour
{
    public EventElement eventElement;
}
