// Runs callbacks after a delay on the game clock; GameMgr drives it once per frame.
using System.Collections.Generic;
using UnityEngine;

namespace CommonWorkFlow {
	public class LogicScheduler {
		class ScheduleItem {
			public Callback callback;
			public float time;
			public string key;
		}

		private List<ScheduleItem> items = new List<ScheduleItem>();

		// A named key replaces the entry scheduled earlier under it; an empty key never replaces.
		public void Schedule(Callback callback, float seconds, string key = "") {
			if (key != string.Empty) {
				UnSchedule(key);
			}
			ScheduleItem item = new ScheduleItem();
			item.callback = callback;
			item.time = Time.time + seconds;
			item.key = key;
			items.Add(item);
		}

		public void UnSchedule(string key) {
			items.RemoveAll(item => item.key == key);
		}

		// Entries due now run once, in the order scheduled; one that an earlier callback of the
		// same pass unscheduled or replaced is skipped, and one scheduled during the pass waits
		// for the next frame.
		public void OnLoginLoop(int index) {
			float now = Time.time;
			List<ScheduleItem> dueLst = items.FindAll(item => item.time <= now);
			foreach (ScheduleItem item in dueLst) {
				if (items.Remove(item)) {
					item.callback();
				}
			}
		}
	}
}
