/*
 * Holds two small nested data classes and an empty static method. One class pairs a vector with a
 * flag; the other groups a start row and column with a row and column offset.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {

	float fCount;      
	Rect rect;      
	string strLabel = string.Empty;      
	GUIStyle style = new GUIStyle ();

	public class ReflectCollision
	{
		public Vector3 v = new Vector3();
		public bool b = false;
		
		public ReflectCollision(Vector3 _v, bool _b)
		{
			v = _v;
			b = _b;
		}
	}

	public class GizmoPos
	{
		public int nFromRow;
		public int nFromCol;
		public int nOffsetRow;
		public int nOffsetCol;

		/// <summary>
		/// The constructor calls Set, so a new object and a reused one assign the four fields in
		/// the same way.
		/// </summary>
		public GizmoPos(int _nFromRow, int _nFromCol, int _nOffsetRow, int _nOffsetCol) {
			Set (_nFromRow, _nFromCol, _nOffsetRow, _nOffsetCol);
		}

		public void Set(int _nFromRow, int _nFromCol, int _nOffsetRow, int _nOffsetCol) {
			nFromRow = _nFromRow;
			nFromCol = _nFromCol;
			nOffsetRow = _nOffsetRow;
			nOffsetCol = _nOffsetCol;
		}
	}

	public static void AddGizmoPos(int _nRow, int _nCol, int _nOffsetRow, int _nOffsetCol) {
	}
}
