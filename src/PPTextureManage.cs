// Loads sprites out of atlas folders under Resources.
using UnityEngine;

namespace CommonWorkFlow {
	public class PPTextureManage {
		private static PPTextureManage instance;

		/// <summary>
		/// Creates the shared instance on the first call and returns that same one afterwards.
		/// </summary>
		public static PPTextureManage getInstance() {
			if (instance == null) {
				instance = new PPTextureManage();
			}
			return instance;
		}

		/// <summary>
		/// Joins folder and name with a slash: "picture/Shop" and "Shop_Icon1" load
		/// "picture/Shop/Shop_Icon1"; Resources.Load returns null when nothing is there.
		/// </summary>
		public Sprite LoadAtlasSprite(string atlas, string name) {
			return Resources.Load<Sprite>(atlas + "/" + name);
		}
	}
}
