/*
 * Static helpers that move data between Unity types and native buffers: they flatten Color32
 * pixels to bytes, unpack a pose from a flat double array into a Matrix4x4, split a matrix into
 * position, rotation and scale, and build a look-at matrix.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace RENNOTIA.Town.VoidAR
{
	public static class VoidARUtility
	{
		public static byte[] Color32ArrayToByteArray (Color32[] colors)
		{
			// Null or empty input returns null, not an empty array.
			if (colors == null || colors.Length == 0) {
				return null;
			}
			
			// Color32 marshals to 4 bytes, so 100 colours give a 400-byte result.
			int lengh = Marshal.SizeOf (typeof(Color32)) * colors.Length;
			byte[] result = new byte[lengh];
			
			GCHandle handle = default(GCHandle);
			try {
				// Pinning keeps the garbage collector from moving the array while its raw memory
				// is copied.
				handle = GCHandle.Alloc (colors, GCHandleType.Pinned);
				Marshal.Copy (handle.AddrOfPinnedObject (), result, 0, lengh);
			} finally {
				// A default handle means Alloc never succeeded, so there is nothing to free;
				// otherwise the pin is released even if the copy throws.
				if (handle != default(GCHandle))
					handle.Free ();
			}
			
			return result;
		}

		public static bool GetMatrix (int index, double[] inMatrix, ref Matrix4x4 matrix)
		{
			// Matrix number index takes elements index*16 to index*16+15 (index 2 reads 32..47);
			// an all-zero block returns false and leaves matrix untouched, and an array that is
			// too short throws.
			bool isZero = true;
			int start = index * 16;
			int end = start + 16;
			for (int i = start; i < end; i++) {
				if (inMatrix [i] != 0) {
					isZero = false;
					break;
				}
			}
			if (!isZero) {
				// The upper-left 3x3 is copied in reading order (element 1 to m01, element 4 to
				// m10), while elements 12 to 14 become the translation column m03, m13, m23, and
				// elements 3, 7 and 11 become the bottom row.
				matrix.m00 = (float)inMatrix [start + 0];
				matrix.m01 = (float)inMatrix [start + 1];
				matrix.m02 = (float)(inMatrix [start + 2]);
				matrix.m03 = (float)inMatrix [start + 12];
				matrix.m10 = (float)inMatrix [start + 4];
				matrix.m11 = (float)inMatrix [start + 5];
				matrix.m12 = (float)inMatrix [start + 6];
				matrix.m13 = (float)inMatrix [start + 13];
				matrix.m20 = (float)inMatrix [start + 8];
				matrix.m21 = (float)inMatrix [start + 9];
				matrix.m22 = (float)(inMatrix [start + 10]);
				matrix.m23 = (float)inMatrix [start + 14];
				matrix.m30 = (float)inMatrix [start + 3];
				matrix.m31 = (float)inMatrix [start + 7];
				matrix.m32 = (float)(inMatrix [start + 11]);
				matrix.m33 = (float)inMatrix [start + 15];
                
                
                return true;
			}
			return false;
		}

		

		public static Vector3 GetPosition(this Matrix4x4 matrix)
		{
			// Position is the translation column that GetMatrix fills from elements 12 to 14.
			return new Vector3(matrix.m03, matrix.m13, matrix.m23);
		}



		public static Quaternion GetRotation(this Matrix4x4 matrix)
		{
            Vector3 forward;
            // The third column is used as forward and the second as up, so an identity matrix
            // yields the identity rotation.
            forward.x = matrix.m02;
            forward.y = matrix.m12;
            forward.z = matrix.m22;

            Vector3 upwards;
            upwards.x = matrix.m01;
            upwards.y = matrix.m11;
            upwards.z = matrix.m21;
                        
			return Quaternion.LookRotation(forward, upwards);
		}



		public static Vector3 GetScale(this Matrix4x4 matrix)
		{
            Vector3 vec3;
            // Each scale axis is the full length of one column, including its bottom-row element;
            // an identity matrix gives (1, 1, 1).
            vec3.x = new Vector4(matrix.m00, matrix.m10, matrix.m20, matrix.m30).magnitude;
			vec3.y = new Vector4(matrix.m01, matrix.m11, matrix.m21, matrix.m31).magnitude;
			vec3.z = new Vector4(matrix.m02, matrix.m12, matrix.m22, matrix.m32).magnitude;
 
			return vec3;
		}

		public static Matrix4x4 GetLookAtMatrix(Vector3 pos, Vector3 target, Vector3 up)
		{
			// Builds axes from pos toward target and writes -dot(pos, axis) into each row, so pos
			// maps to the origin: with pos (0,0,5), target at the origin and up (0,1,0), z is
			// (0,0,-1), x is (-1,0,0) and row 2 ends in 5. If up is parallel to the view
			// direction, the cross product is zero and x becomes a zero vector.
			Vector3 z = Vector3.Normalize(target - pos);
			Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
			Vector3 y = Vector3.Normalize(Vector3.Cross(z, x));

			Matrix4x4 m = new Matrix4x4();
			m.SetRow(0, new Vector4(x.x, x.y, x.z, -Vector3.Dot(pos, x)));
			m.SetRow(1, new Vector4(y.x, y.y, y.z, -Vector3.Dot(pos, y)));
			m.SetRow(2, new Vector4(z.x, z.y, z.z, -Vector3.Dot(pos, z)));
			m.SetRow(3, new Vector4(0, 0, 0, 1));

			return m;
		}
	}
}
