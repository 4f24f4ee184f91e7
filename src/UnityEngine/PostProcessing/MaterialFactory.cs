/*
 * Caches one Material per shader name, creating it on the first request, and destroys every cached
 * material when disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine.PostProcessing;

// A small manager to keep track of shaders and automatically handle deletion / cleanup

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

            // A cache hit returns the same instance; an unknown shader throws instead of caching
            // null.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                material = new Material(shader);
                // Names the material after the last path segment, so "Hidden/Post FX/Bloom"
                // becomes "PostFX - Bloom"; with no slash, LastIndexOf gives -1 and the whole name
                // is kept.
                material.name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1));
                material.hideFlags = HideFlags.DontSave;
                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            foreach (var material in m_Materials)
                GraphicsUtils.Destroy(material.Value);

            m_Materials.Clear();
        }
    }
}
