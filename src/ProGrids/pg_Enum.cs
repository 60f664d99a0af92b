/*
 * Vector and unit helpers keyed by the Axis and SnapUnit enums: one mask drops an axis, another
 * keeps only it, and a lookup gives a snap unit's length.
 */
using UnityEngine;

namespace ProGrids
{
	public static class pg_Enum
	{
		/// <summary>
		/// Zeroes the given axis whatever its sign, e.g. (1,2,3) with NegY gives (1,0,3); other
		/// Axis values return v unchanged.
		/// </summary>
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(0f, 1f, 1f));

				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(1f, 0f, 1f));

				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(1f, 1f, 0f));
				
				default:
					return v;
			}		
		}

		/// <summary>
		/// Keeps only the given axis, e.g. (1,2,3) with Z gives (0,0,3).
		/// </summary>
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
					return Vector3.Scale(v, new Vector3(1f, 0f, 0f));

				case Axis.Y:
				case Axis.NegY:
					return Vector3.Scale(v, new Vector3(0f, 1f, 0f));

				case Axis.Z:
				case Axis.NegZ:
					return Vector3.Scale(v, new Vector3(0f, 0f, 1f));
				
				default:
					return v;
			}		
		}

		/// <summary>
		/// Meter is 1 and the other units scale from it; unlisted values fall back to 1.
		/// </summary>
		public static float SnapUnitValue(SnapUnit su)
		{
			switch(su)
			{
				case SnapUnit.Meter:
					return 1f;
				case SnapUnit.Centimeter:
					return 0.01f;
				case SnapUnit.Millimeter:
					return 0.001f;
				case SnapUnit.Inch:
					return 0.025399987f;
				case SnapUnit.Foot:
					return 0.3048f;
				case SnapUnit.Yard:
					return 0.9144f;
				case SnapUnit.Parsec:
					return 5f;
				default:
					return 1f;
			}
		}
	}
}
