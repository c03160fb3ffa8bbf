/*
 * Camera image effect: Awake loads a hidden shader and wraps it in a material, then each rendered
 * frame is blitted through that material, with the two inspector sliders passed to it as shader
 * floats.
 */
using UnityEngine;

namespace FenbeNor.Shaders
{
    [System.Serializable]
    [ExecuteInEditMode]
    public class CrispEffect : MonoBehaviour
    {

        Shader shader;
        Material material;

        [Range(-2, 2)] public float _strength = 0.5f;
        [Range(0, 8)] public float _edges = 0.2f;

        void Awake()
        {
            shader = Shader.Find("Hidden/FenbeNor/Image Effects/CrispEffect");
            material = new Material(shader);
            // Keeps this runtime-made material out of the saved scene and the hierarchy.
            material.hideFlags = HideFlags.HideAndDontSave;
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination, material);
            material.SetFloat("_strength", _strength);
            material.SetFloat("_edges", _edges);
        }
    }

}
