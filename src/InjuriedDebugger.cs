/*
 * Component that only holds an Injuried reference; no behaviour of its own.
 */
using Call911.GameLogic;
using UnityEngine;

public class InjuriedDebugger : MonoBehaviour
{
	public Injuried injuried;
}
