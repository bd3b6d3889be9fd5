/*
 * Controls one dot of an aiming guide by toggling its Image, moving it, rotating it and swapping
 * its sprite. Init must run first, because it caches the Image that the other methods use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LinePointer : MonoBehaviour 
{	
	public enum LineColor
	{
		Red = 0,
		Yellow,
		Green,
		Blue,
		Purple,
		White
	};

	private Image myImage;
	private LineColor myColor;
	private bool bSuperGuide;

	public void Init()
	{
		myImage = GetComponent<Image>();
		myColor = LineColor.White;
		bSuperGuide = false;
	}

	public void SetDraw(bool _bDraw)
	{
		myImage.enabled = _bDraw;
	}

	public void SetPosition( Vector3 _vPosition )
	{
		this.transform.position = _vPosition;
	}

	public void SetSprite(Sprite _Sprite, LineColor _Color, bool _bSuperGuide)
	{
		// The sprite changes only when the colour or the super-guide flag changes. A new sprite
		// with the same pair is ignored.
		if (myColor == _Color && bSuperGuide == _bSuperGuide)
		{
			return;
		}

		myColor = _Color;
		myImage.sprite = _Sprite;
		bSuperGuide = _bSuperGuide;		
	}

	public void SetRotate(float _fRotate)
	{
		// The 90-degree offset means an input of 90 leaves the image unrotated.
		myImage.rectTransform.localRotation = Quaternion.Euler( 0, 0, _fRotate - 90 );
	}
}
