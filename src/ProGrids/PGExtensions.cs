using UnityEngine;

namespace ProGrids
{
	public static class PGExtensions
	{
		/// <summary>
		/// This is a linear scan comparing with ==, so an empty array gives false.
		/// </summary>
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			return false;
		}

		/**
		 * Sums the x, y, and z components of a vector.
		 *
		 * Example:
		 * <code>
		 * // prints 6
		 * Debug.Log( (new Vector3(2, 2, 2)).Sum() );
		 * </code>
		 */
		public static float Sum(this Vector3 v)
		{
			return v[0]+v[1]+v[2];
		}

		/**
		 * Tests whether a world point is in camera viewport.
		 *
		 * Example:
		 * <code>
		 * if( cam.InFrustum(Vector3.zero) )
		 * 		Debug.Log("World zero is in view");
		 * </code>
		 */
		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			// Viewport x and y run from 0 to 1 across the view, and points exactly on the edge
			// count as inside.
			Vector3 vpoint = cam.WorldToViewportPoint(point);
			return vpoint.x >= 0f &&
				vpoint.x <= 1f &&
				vpoint.y >= 0f &&
				vpoint.y <= 1f &&
				vpoint.z >= 0f;		// if less than 0, point is behind camera.
		}
	}	
}
