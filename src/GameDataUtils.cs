// Date and clock helpers on the device's local time.
using System;

public class GameDataUtils {
	public static string getCurDayString() {
		return DateTime.Now.ToString("yyyyMMdd");
	}

	// Seconds since year 1, so differences stay right across midnight.
	public static double getCurDayTotalSeconds() {
		return DateTime.Now.Ticks / (double)TimeSpan.TicksPerSecond;
	}

	public static long getCurTicks() {
		return DateTime.Now.Ticks;
	}
}
