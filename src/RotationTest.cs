/*
 * Spins this object about its own Y axis at 14 degrees per second, scaled by m_fSpeed, in each
 * LateUpdate.
 */
using UnityEngine;

public class RotationTest : MonoBehaviour
{
	private Transform m_transform;

	public float m_fSpeed = 1f;

	private void Start()
	{
		m_transform = base.transform;
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
		m_transform.Rotate(new Vector3(0f, 14f * Time.deltaTime * m_fSpeed, 0f));
	}
}
