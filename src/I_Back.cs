/// <summary>
/// Resets an object; BackGround_Move returns to its first recorded position.
/// </summary>
public interface I_Back {

	void RESET ();
}
