/*
 * Copies orderNumber into the sibling TrailRenderer's sorting order once, at Start, including in
 * edit mode.
 */
using UnityEngine;

namespace Tool
{
	[ExecuteInEditMode]
	public class TrailSortingOrder : MonoBehaviour
	{
		public int orderNumber;

		private TrailRenderer trailRender;

		private void Start()
		{
			trailRender = GetComponent<TrailRenderer>();
			trailRender.sortingOrder = orderNumber;
		}
	}
}
