/*
 * Blurs the camera image while keeping the skinned meshes under target sharp. OnEnable records a
 * command buffer that blurs a half-resolution copy of the frame and writes it back. The buffer
 * then redraws the target's meshes on top, and those meshes are hidden from normal rendering so
 * they are not drawn twice. OnDisable undoes each step.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]

public class FastDOFPostEffect : MonoBehaviour {

    public Material mat;
    public CommandBuffer buffer;
    public Transform target;

    [Range(0.1f, 3f)]
    public float blurSize = 1;

    void OnEnable()
    {
        Shader shader = Shader.Find("Hidden/SeparableBlur");
        mat = new Material(shader);
        if (target != null)
        {
            SkinnedMeshRenderer[] skinneddata = target.GetComponentsInChildren<SkinnedMeshRenderer>();
            // The buffer is built only while it is null, so blurSize and the mesh list are
            // captured here. Later changes to either take effect only after a disable and enable.
            if (buffer == null)
            {
                buffer = new CommandBuffer();
                int screenRT = Shader.PropertyToID("_ScreenRT");
                buffer.GetTemporaryRT(screenRT, -1, -1, 0, FilterMode.Bilinear);
                buffer.Blit(BuiltinRenderTextureType.CameraTarget, screenRT);
                int temp1 = Shader.PropertyToID("_Temp1RT");
                int temp2 = Shader.PropertyToID("_Temp2RT");
                // A size of -2 means half the camera's pixel size, so the blur runs on a quarter
                // of the pixels; -1 above keeps full size.
                buffer.GetTemporaryRT(temp1, -2, -2, 0, FilterMode.Bilinear);
                buffer.GetTemporaryRT(temp2, -2, -2, 0, FilterMode.Bilinear);
                buffer.Blit(screenRT, temp1);
                buffer.ReleaseTemporaryRT(screenRT);
                buffer.SetGlobalFloat("_BlurSize", blurSize);
                // offsets (1,0) followed by (0,1) gives a horizontal pass and then a vertical one,
                // ping-ponging between the two temporaries, and the pair runs twice.
                buffer.SetGlobalVector("offsets", new Vector4(1, 0, 0, 0));
                buffer.Blit(temp1, temp2, mat);
               
                buffer.SetGlobalVector("offsets", new Vector4(0, 1, 0, 0));
                buffer.Blit(temp2, temp1, mat);
                
                buffer.SetGlobalVector("offsets", new Vector4(1, 0, 0, 0));
                buffer.Blit(temp1, temp2, mat);
                
                buffer.SetGlobalVector("offsets", new Vector4(0, 1, 0, 0));
                buffer.Blit(temp2, temp1, mat);

                buffer.Blit(temp1, BuiltinRenderTextureType.CameraTarget);
                buffer.ReleaseTemporaryRT(temp1);
                buffer.ReleaseTemporaryRT(temp2);

                foreach (SkinnedMeshRenderer mesh in skinneddata)
                {
                    // Only submesh 0 is drawn, using pass 0 of each renderer's shared material,
                    // after the blurred image has been written back.
                    buffer.DrawRenderer(mesh, mesh.sharedMaterial, 0, 0);
                }

                GetComponent<Camera>().AddCommandBuffer(CameraEvent.AfterForwardAlpha, buffer);
            }

            foreach (SkinnedMeshRenderer mesh in skinneddata)
            {
                mesh.enabled = false;
            }
        }
    }

    void OnDisable()
    {
        if (buffer!=null)
        {
            GetComponent<Camera>().RemoveCommandBuffer(CameraEvent.AfterForwardAlpha, buffer);
            buffer.Clear();
            buffer.Release();
            buffer = null;
        }
        // The hidden meshes are drawn normally again, and the material made in OnEnable goes.
        if (target != null)
        {
            foreach (SkinnedMeshRenderer mesh in target.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                mesh.enabled = true;
            }
        }
        DestroyImmediate(mat);
    }
}
