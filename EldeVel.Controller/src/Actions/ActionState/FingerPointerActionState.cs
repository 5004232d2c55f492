namespace EldeVel.Controller.Actions.ActionState
{
    /// <summary>
	/// Actions processing states in case of FingerPointerActions.
	/// </summary>
	sealed class FingerPointerActionState : BasePointerActionState
    {

    }
}
