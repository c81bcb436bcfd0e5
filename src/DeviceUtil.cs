// Screen shape of the device, read from Screen each time it is asked.
using UnityEngine;

public class DeviceUtil {
	private static DeviceUtil inst;

	public static DeviceUtil getInst() {
		if (inst == null) {
			inst = new DeviceUtil();
		}
		return inst;
	}

	// Height over width: 16:9 is 1.78, 4:3 is 1.33, 18:9 is 2.
	public ScreenType curScreenType {
		get {
			float ratio = (float)Screen.height / Screen.width;
			if (ratio < 1.6f) {
				return ScreenType.Screen_Pad;
			}
			if (ratio > 1.85f) {
				return ScreenType.Screen_2k;
			}
			return ScreenType.Screen_Normal;
		}
	}

	// The lines are laid out for a 9:16 screen; narrower screens shrink them to fit the width.
	public float getScreenScale() {
		float scale = (float)Screen.width / Screen.height / (9f / 16f);
		return scale < 1f ? scale : 1f;
	}
}
