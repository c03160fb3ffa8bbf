using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the shaders of a renderer's materials so they can be put back after X-ray swapped them.
/// </summary>
public class ShadersBackup
{
	private Dictionary<Renderer, Shader[]> backups = new Dictionary<Renderer, Shader[]>();

	public void Backup(GameObject gameObject)
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		if (!renderer)
		{
			return;
		}
		Material[] materials = renderer.materials;
		Shader[] shaders = new Shader[materials.Length];
		for (int i = 0; i < materials.Length; i++)
		{
			shaders[i] = materials[i].shader;
		}
		backups[renderer] = shaders;
	}

	/// <summary>
	/// An object never backed up is left as it is.
	/// </summary>
	public void RevertToBackup(GameObject gameObject)
	{
		Renderer renderer = gameObject.GetComponent<Renderer>();
		Shader[] shaders;
		if (!renderer || !backups.TryGetValue(renderer, out shaders))
		{
			return;
		}
		Material[] materials = renderer.materials;
		for (int i = 0; i < materials.Length && i < shaders.Length; i++)
		{
			materials[i].shader = shaders[i];
		}
	}
}
