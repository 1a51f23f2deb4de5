/*
 * Lets a police unit see reports: a ReportBase on or above an entering collider is passed to the
 * parent PoliceBase's ReactToVision at once, and while it stays, about once per second of game
 * time.
 */
using Call911.Managers;
using Call911.Police;
using Call911.Report;
using UnityEngine;

public class PoliceVision : MonoBehaviour {
    private float timeToDo = 1.0f;
    
    public PoliceVision() {
    }

    private void Start() {
    }

    private void OnTriggerEnter(Collider other) {
        this.onTrigger(other);
    }

    private void onTrigger(Collider other) {
        ReportBase rb = other.GetComponentInParent<ReportBase>();
        if (rb != null) {
            this.GetComponentInParent<PoliceBase>().ReactToVision(rb);
        }
    }

    private void OnTriggerStay(Collider other) {
        // One countdown serves every collider staying in the trigger, so each stay call drains it.
        this.timeToDo -= GameManager.instance.getGameTimeDelta();
        if (this.timeToDo <= 0.0f) {
            this.onTrigger(other);
            this.timeToDo = 1.0f;
        }
    }
}
