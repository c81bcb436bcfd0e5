// Stand-in for the Unity engine (UnityEngine.Rendering.CommandBuffer and its enums): records commands as text; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	/// <summary>
	/// Only one of Unity's many camera events is declared here.
	/// </summary>
	public enum CameraEvent
	{
		AfterForwardAlpha
	}

	public enum BuiltinRenderTextureType
	{
		CameraTarget
	}

	public struct RenderTargetIdentifier
	{
		readonly string target;

		RenderTargetIdentifier(string target)
		{
			this.target = target;
		}

		public static implicit operator RenderTargetIdentifier(BuiltinRenderTextureType type) { return new RenderTargetIdentifier(type.ToString()); }
		public static implicit operator RenderTargetIdentifier(int nameID) { return new RenderTargetIdentifier("#" + nameID); }

		public override string ToString() { return target; }
	}

	public class CommandBuffer
	{
		// Not Unity API: the recorded commands, one line each, for tests to read.
		public readonly List<string> Commands = new List<string>();

		public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter)
		{
			Commands.Add(string.Format("GetTemporaryRT {0} {1}x{2} depth {3} {4}", nameID, width, height, depthBuffer, filter));
		}

		public void ReleaseTemporaryRT(int nameID)
		{
			Commands.Add("ReleaseTemporaryRT " + nameID);
		}

		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest)
		{
			Commands.Add(string.Format("Blit {0} {1}", source, dest));
		}

		public void Blit(RenderTargetIdentifier source, RenderTargetIdentifier dest, Material mat)
		{
			Commands.Add(string.Format("Blit {0} {1} {2}", source, dest, mat != null ? mat.name : "null"));
		}

		public void SetGlobalFloat(string name, float value)
		{
			Commands.Add(string.Format("SetGlobalFloat {0} {1}", name, value));
		}

		public void SetGlobalVector(string name, Vector4 value)
		{
			Commands.Add(string.Format("SetGlobalVector {0} {1}", name, value));
		}

		public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass)
		{
			Commands.Add(string.Format("DrawRenderer {0} {1} {2} {3}", renderer != null ? renderer.name : "null", material != null ? material.name : "null", submeshIndex, shaderPass));
		}

		public void Clear()
		{
			Commands.Clear();
		}

		/// <summary>
		/// In Unity, Release frees the buffer itself. This stub only empties the recorded commands,
		/// so the buffer can still be used.
		/// </summary>
		public void Release()
		{
			Commands.Clear();
		}
	}
}
