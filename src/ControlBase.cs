using UnityEngine;

/// <summary>
/// Input runs in exactly one of the three loops, chosen by updateStyle. Subclasses override
/// GetInput.
/// </summary>
public class ControlBase : CGBehaviour {

    [HideInInspector]
    public MovementBase movement;//Reference to the movement style being used by this object. This lets the script sends info to the movement, so controls work
	public AttackBase[] attacks;//Reference to all possible attacks this object has.

	[Header("Core Controls")]
    public bool inControl = true;
    public UpdateStyle updateStyle = UpdateStyle.Update;
    public bool canMove = true;
    public bool canAct = true;

    public void LateUpdate()
    {
        if (inControl && updateStyle == UpdateStyle.LateUpdate)
            GetInput();
    }
    public void FixedUpdate()
    {
        if (inControl && updateStyle == UpdateStyle.FixedUpdate)
            GetInput();
    }
    public void Update()
    {
        if (inControl && updateStyle == UpdateStyle.Update)
            GetInput();
    }
    public virtual void GetInput() { }

    /// <summary>
    /// Overrides must set movement themselves.
    /// </summary>
    public virtual void Start()
    {
		movement = GetComponent<MovementBase>();
    }
}
