/*
 * Shares the tag being dragged, which drop handlers read through Singleton.
 */
using UnityEngine;
using Call911.General;

public class DragHandeler : Singleton<DragHandeler> {
    public DragableTag tagBeingDragged;

    private void StartTagDrag(DragableTag tag)
    {
    }
}
