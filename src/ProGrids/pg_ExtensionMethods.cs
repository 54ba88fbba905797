/*
 * Grid-snapping helpers: per-axis vector masks, meters per snap unit, two member-less field marker
 * attributes and extension methods for arrays, vectors and cameras.
 */
using UnityEngine;
using System;

namespace ProGrids
{
	public static class pg_Enum
	{
		/// <summary>
		/// Zeroes the component of the given axis, treating negative axes like positive ones: (2,
		/// 3, 4) with Y gives (2, 0, 4); any other axis value returns v unchanged.
		/// </summary>
		public static Vector3 InverseAxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
				v = Vector3.Scale(v, new Vector3(0, 1, 1));
				break;

				case Axis.Y:
				case Axis.NegY:
				v = Vector3.Scale(v, new Vector3(1, 0, 1));
				break;

				case Axis.Z:
				case Axis.NegZ:
				v = Vector3.Scale(v, new Vector3(1, 1, 0));
				break;
			}

			return v;
		}

		/// <summary>
		/// Keeps only that axis's component, so (2, 3, 4) with Z gives (0, 0, 4).
		/// </summary>
		public static Vector3 AxisMask(Vector3 v, Axis axis)
		{
			switch(axis)
			{
				case Axis.X:
				case Axis.NegX:
				v = Vector3.Scale(v, new Vector3(1, 0, 0));
				break;

				case Axis.Y:
				case Axis.NegY:
				v = Vector3.Scale(v, new Vector3(0, 1, 0));
				break;

				case Axis.Z:
				case Axis.NegZ:
				v = Vector3.Scale(v, new Vector3(0, 0, 1));
				break;
			}
			
			return v;
		}

		/// <summary>
		/// Meters in one unit of su; values without a case fall back to 1.
		/// </summary>
		public static float SnapUnitValue(SnapUnit su)
		{
			switch(su)
			{
				case SnapUnit.Meter:
					return 1f;

				case SnapUnit.Centimeter:
					return .01f;

				case SnapUnit.Millimeter:
					return .001f;

				case SnapUnit.Inch:
					return .025399987f;

				case SnapUnit.Foot:
					return .3048f;

				case SnapUnit.Yard:
					return .9144f;

				case SnapUnit.Parsec:
					return 5f;
			}

			return 1f;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ProGridsNoSnapAttribute : Attribute
	{
		public ProGridsNoSnapAttribute() {}
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public class ProGridsConditionalSnapAttribute : Attribute
	{
		public ProGridsConditionalSnapAttribute() {}
	}

	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
				if(t_arr[i] == t)
					return true;
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 vp = cam.WorldToViewportPoint(point);
			// Viewport x and y in 0 to 1 with z at least 0 put the point in front of the camera
			// within its view; distance to the far plane is not checked.
			return (vp.x >= 0 && vp.x <= 1 && vp.y >= 0 && vp.y <= 1 && vp.z >= 0);
		}
	}
}
