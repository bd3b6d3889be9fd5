/*
 * One cell of the bubble grid. It knows its row and column and the bubble that sits in it, and its
 * collider lets a flying bubble find the free cell it touches.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
	private int nRow;
	private int nCol;
	private Bubble BubbleLink;

	public int GetRow() { return nRow; }
	public void SetRow(int _nRow) { nRow = _nRow; }
	public int GetCol() { return nCol; }
	public void SetCol(int _nCol) { nCol = _nCol; }

	public Bubble GetBubbleLink() { return BubbleLink; }
	public void SetBubbleLink(Bubble _Bubble) { BubbleLink = _Bubble; }

	public void SetEnableCollider(bool _bEnable)
	{
		GetComponent<Collider2D>().enabled = _bEnable;
	}
}
