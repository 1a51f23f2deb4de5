/*
 * Component that only holds a MemberBehavior reference; no behaviour of its own.
 */
using Call911.GameLogic;
using UnityEngine;

public class MemberDebugger : MonoBehaviour
{
    public MemberBehavior memberBehaviour;
}
