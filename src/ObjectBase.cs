/*
 * Map object holding an infrastructure reference, an icon renderer and a pin.
 */
using UnityEngine;
using Call911.GameLogic;
using Call911.Managers;

public class ObjectBase : MonoBehaviour {
    public InfrastructureInst infrastructure;
    public SpriteRenderer icon;
    public Transform pin;

    public ObjectBase() { }

    private void Start() { }

    private void Update() { }

    /// <summary>
    /// The sprite comes from the manager's getInfra type, not from this object's infrastructure
    /// field.
    /// </summary>
    public void setSprite() {
        icon.sprite=ManagmentManager.instance.getInfra.ofType.icon;
    }
}
