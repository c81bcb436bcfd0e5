// Stand-in for the Unity engine (UnityEngine.Camera): an orthographic camera for screen/world conversion and a list of command buffers; nothing is rendered.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[System.NonSerialized]
		readonly List<KeyValuePair<CameraEvent, CommandBuffer>> m_Buffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();

		public bool orthographic { get; set; } = true;

		public float orthographicSize { get; set; } = 5f;

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in World.s_Cameras)
				{
					if (c.m_EnabledActive && !c.m_Destroyed && c.m_GameObject.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Always uses orthographic math and ignores camera rotation, even when orthographic is
		/// false, unlike Unity; the ray below likewise always points along world forward.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unitsPerPixel = orthographicSize * 2f / Screen.height;
			Vector3 cam = transform.position;
			return new Vector3(
				cam.x + (position.x - Screen.width * 0.5f) * unitsPerPixel,
				cam.y + (position.y - Screen.height * 0.5f) * unitsPerPixel,
				cam.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
		}

		public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			m_Buffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer));
		}

		public CommandBuffer[] GetCommandBuffers(CameraEvent evt)
		{
			return m_Buffers.FindAll(p => p.Key == evt).ConvertAll(p => p.Value).ToArray();
		}

		public void RemoveCommandBuffer(CameraEvent evt, CommandBuffer buffer)
		{
			m_Buffers.Remove(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer));
		}

		internal override void EngineEnable()
		{
			World.AddListed(World.s_Cameras, this);
		}
	}
}
