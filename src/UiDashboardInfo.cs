// One step of the price boost dashboard: seconds left, price multiple and its level.
public class UiDashboardInfo {
	public int duration;
	public float multiple;
	public int mlevel;
}
