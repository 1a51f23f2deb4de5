/*
 * Relays trigger events from a child collider to the police behaviour on its parent: enter and
 * stay go to the current state's collidesWith, exit goes to stopCollideWith, and nothing is
 * forwarded while no state is set. Solid collisions are only logged.
 */
using Call911.Behaviour;
using UnityEngine;

public class PoliceCollider : MonoBehaviour {
    private PoliceBehaviourComponent policeBehaviour;
    
    public PoliceCollider() {
    }

    private void Start() {
        // Start resolves this once, so the parent must carry a PoliceBehaviourComponent before any
        // trigger fires.
        policeBehaviour = this.transform.parent.GetComponent<PoliceBehaviourComponent>();
    }

    private void Update() {
    }

    private void OnCollisionEnter(Collision col) {
        Debug.Log("OnCollisionEnter POLICE BASE "+this.gameObject.name +" COLLIDE WITH: "+col.gameObject.name);
    }

    private void OnTriggerEnter(Collider other) {
        if (policeBehaviour.getState() != null) {
            policeBehaviour.getState().collidesWith(other);
        }
    }

    private void OnTriggerStay(Collider other) {
        if (policeBehaviour.getState() != null) {
            policeBehaviour.getState().collidesWith(other);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (policeBehaviour.getState() != null) {
            policeBehaviour.getState().stopCollideWith(other);
        }
    }
}
