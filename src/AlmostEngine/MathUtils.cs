using UnityEngine;

namespace AlmostEngine
{
	public class MathUtils
	{
		/// <summary>
		///  Gets the signed angle between two vectors, based on a normal vector.
		/// </summary>
		public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
		{
			// Atan2 of (n·(v1×v2), v1·v2) gives degrees in (-180, 180], with the sign set by n.
			// Example: right to forward about up is -90.
			return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// Result: [-180, 180]. Example: 540 becomes 180 and -190 becomes 170.
		/// </summary>
		public static float AngleClamp(float angle)
		{
			while(angle < -180)
				angle += 360;
			while(angle > 180)
				angle -= 360;
			return angle;
		}

		// Result: [0, 360]
		public static float AngleClampZero(float angle)
		{
			// 360 itself is kept, so both 0 and 360 can come out. Example: -30 becomes 330.
			while(angle < 0)
				angle += 360;
			while(angle > 360)
				angle -= 360;
			return angle;
		}

		/// <summary>
		/// Rotates the point around pivot along axis (via left-hand rule) with given angle.
		/// </summary>
		public static Vector3 RotateAround(Vector3 point, Vector3 pivot, Vector3 axis, float angle)
		{
			Vector3 dir = point - pivot;
			
			dir = Quaternion.AngleAxis(angle, axis) * dir;
			
			return pivot + dir;
		}

		/// <summary>
		/// Comput the 2D segment intersection of 2 segment (p1-p2) and (p3-p4), from http://www.faqs.org/faqs/graphics/algorithms-faq/.
		/// </summary>
		/// <returns>true in case of intersection, with intersection point in returnValue.</returns>
		/// If none or infinite number of intersection, returns false;
		public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
		{
			// Intersection:
			// p1 + (p2-p1) * muA = p3 + (p4-p3) * muB
			// p1 + dirA * muA = p3 + dirB * muB
			// Obviously the intersection is visible on both segments:
			// muA = [0 ; 1]
			// muB = [0 ; 1]

			Vector3 dirA = (Vector3)(p2 - p1);
			// Reversed direction (p4 to p3), so the system solved is v + dirA*muA + dirB*muB = 0.
			Vector3 dirB = (Vector3)(p3 - p4);
			
			Vector3 v = (Vector3)(p1 - p3);
			
			//// Do bounding boxes overlap?
			// segment A bounding box:
			float lAx1, lAx2;
			if(dirA.x < 0)
			{
				lAx1 = p2.x; 
				lAx2 = p1.x; 
			}
			else
			{
				lAx2 = p2.x; 
				lAx1 = p1.x; 
			}
			// bounding boxes along x
			if(dirB.x > 0)
			{
				// dirB.x > 0 means p3 lies right of p4, so p4.x is B's minimum and p3.x its
				// maximum.
				if(lAx2 < p4.x || p3.x < lAx1)
				{
					return false;
				}
			}
			else
			{
				if(lAx2 < p3.x || p4.x < lAx1)
				{
					return false;
				}
			}
			// segment A bounding box:
			float lAy1, lAy2;
			if(dirA.y < 0)
			{
				lAy1 = p2.y; 
				lAy2 = p1.y; 
			}
			else
			{
				lAy2 = p2.y; 
				lAy1 = p1.y; 
			}
			// bounding boxes along y
			if(dirB.y > 0)
			{
				if(lAy2 < p4.y || p3.y < lAy1)
				{
					return false;
				}
			}
			else
			{
				if(lAy2 < p3.y || p4.y < lAy1)
				{
					return false;
				}
			}
			
			//// Crossing paths
			// the manner in which these equations are solved avoids the problems that can occur when attempting a line intersection operation involving a vertical line 
			// open both parameters together to speed up processing.
			float denom = (dirB.y * v.x - dirB.x * v.y);
			// numA is the 2D cross of the directions and is zero for parallel segments. muA =
			// denom/numA and muB = numB/numA.
			float numA = (dirA.y * dirB.x - dirA.x * dirB.y);

			// The [0,1] range is checked by sign against numA, which avoids dividing. When numA is
			// 0, only denom 0 passes.
			if(numA > 0)
			{
				if(denom < 0 || denom > numA)
				{
					return false;
				}
			}
			else
			{
				if(denom > 0 || denom < numA)
				{
					return false;
				}
			}
			
			float numB = (dirA.x * v.y - dirA.y * v.x);

			if(numA > 0)
			{
				if(numB < 0 || numB > numA)
				{
					return false;
				}
			}
			else
			{
				if(numB > 0 || numB < numA)
				{
					return false;
				}
			}
			
			// Lines are parallel
			if(numA == 0)
			{
				// Note it can happen with vertical lines
				return false;
			}
			
			//// Intersection 
			float t = denom * dirA.x;
			
			// p1 + dirA * muA, with muA = denom/numA.
			intersection.x = p1.x + t / numA;

			t = denom * dirA.y;

			intersection.y = p1.y + t / numA;

			return true;
		}

		/// <summary>
		/// Drops y, mapping the XZ ground plane onto 2D.
		/// </summary>
		public static Vector2 Project2D(Vector3 dir) 
		{
			return new Vector2(dir.x, dir.z);
		}


	}
}
