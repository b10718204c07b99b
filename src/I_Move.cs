/// <summary>
/// Toggles motion; BackGround_Move drifts left only while on and unpaused.
/// </summary>
public interface I_Move {

	void Move (bool move);
}
