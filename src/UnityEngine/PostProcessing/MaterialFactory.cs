/*
 * Creates post-processing materials once per shader name and reuses them. Get looks up the cache,
 * finds the shader by name on a miss, and throws if it is missing. It then builds a DontSave
 * material named after the last path segment. Dispose destroys every cached material and empties
 * the cache, so later Get calls build new ones.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                // Only a cache miss does this lookup; later calls with the same name return the
                // stored instance.
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Editor (in scene) material instances won't be destroyed on scene start,
            // so they need to be cleared by using this
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var mat = enumerator.Current.Value;
                GraphicsUtils.Destroy(mat);   
            }

            // Clearing after destruction keeps Get from returning destroyed materials and lets it
            // create fresh ones.
            m_Materials.Clear();
        }
    }
}
