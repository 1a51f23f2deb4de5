/*
 * Pairs a string id with a duty number that defaults to zero.
 */
using Call911.General;
using UnityEngine;


public class EventLog
{
    public string id;
    public int dutyNo;

    public EventLog(){}

    public EventLog(string id, int duty = 0)
    {
        this.id = id;
        this.dutyNo = duty;
    }
}
