/*
 * Copies each preset's distance into a per-layer table at start, hands the table to the camera and
 * switches to spherical distance culling.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraCullingLayers : MonoBehaviour {

	/// <summary>
	/// One entry per Unity layer, 0–31; layers without a preset stay zero and fall back to the far
	/// clip plane.
	/// </summary>
	float[] distances = new float[32];

	[System.Serializable]
	public class CullingPreset{
		public int layer;
		public float distance;
	}

	public List<CullingPreset> presets = new List<CullingPreset>();

	// Use this for initialization
	void Start () {
		foreach(CullingPreset preset in presets){
			distances[preset.layer] = preset.distance;
		}
		
		this.camera.layerCullDistances = distances;
		camera.layerCullSpherical = true;
	}
	
}
