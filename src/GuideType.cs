// Guide steps started by BeltScroll (belt 1) and BeltUnLockUI (unlock line 2).
public class GuideType {
	public const int belt = 1;
	public const int unlockEngineBtnTxt = 4;
}
