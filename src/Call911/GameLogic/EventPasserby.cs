/*
 * A passer-by event type that adds no members to its person-event base.
 */
using UnityEngine;

namespace Call911.GameLogic
{
    public class EventPasserby : EventPerson
    {
    }
}
