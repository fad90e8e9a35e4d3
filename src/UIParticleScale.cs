/*
 * Scales child particle effects to fit narrower screens. Awake records each child ParticleSystem
 * transform and its starting scale, inactive ones included. Start then shrinks them in proportion
 * when the screen aspect is narrower than the 2208x1242 design.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIParticleScale : MonoBehaviour
{
	private class ScaleData
	{
		public Transform transform;

		public Vector3 beginScale = Vector3.one;
	}

	private List<ScaleData> scaleDatas;
	
	private void Awake()
	{
		scaleDatas = new List<ScaleData>();
		ParticleSystem[] particles = transform.GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem item in particles)
		{
			scaleDatas.Add(new ScaleData()
			{
				transform = item.transform,
				beginScale = item.transform.localScale
				
			});
		}
	}
	
	private void Start()
	{
		float designWidth = 2208;
		float designHeight = 1242;
		float designScreenScale = designWidth / designHeight;
		
		float curScreenScale = (float)Screen.width / Screen.height;
		foreach (ScaleData item in scaleDatas)
		{
			// Skips transforms destroyed between Awake and Start.
			if (item.transform != null)
			{
				if (curScreenScale < designScreenScale)
				{
					//保持缩放数值
					float yscale = curScreenScale / designScreenScale;
					item.transform.localScale = item.beginScale * yscale;
				}
				else
					item.transform.localScale = item.beginScale;
			}
		}
	}
}
