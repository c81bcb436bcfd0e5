// EngineInfo.state values: 2 is an unlocked line.
public class BeltState {
	public const int unlock = 2;
}
