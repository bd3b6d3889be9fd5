/*
 * Updates the catapult HUD. Each frame it shows the player's shot count as two digits. While
 * Catapult draws a guide line of at least two points, it rotates the cannon image toward the guide
 * direction. In the GameClearShoot state the rotation is reset to zero. InitInstance keeps only
 * the first component, and Init must run before the shoot animation is used.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SOLVITIX;

public class UIUpdaterCatapult : MonoBehaviour
{
    public Text textShootCount;
    public GameObject objCatapultImage;
    public GameObject objShootBubbleParent;

    public Sprite sprSuperGuideCannon00;
    public Sprite sprSuperGuideCannon01;
    public Sprite sprSuperGuideCannon02;

    static private UIUpdaterCatapult s_Instance = null;

    static public UIUpdaterCatapult Instance
    {
        get
        {
            return s_Instance;
        }
    }

    static public bool IsInstance()
    {
        return s_Instance ? true : false;
    }


    public void InitInstance()
    {

        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else

        {
            Destroy(gameObject);
        }
    }

    public void Init()
    {
        objShootBubbleParent = objCatapultImage.transform.Find("ShootBubbleParent").gameObject;
    }

    void Update()
    {
        if (PlayerManager.Instance != null)
        {
            textShootCount.text = PlayerManager.Instance.GetShowCount().ToString("00");
        }

        if(Catapult.Instance != null && Catapult.Instance.GetDrawLine() == true)
        {
            List<Vector3> _listLine = Catapult.Instance.GetListLinePosition();

            if (_listLine.Count >= 2)
            {
                // The 90-degree offset makes a direction that converts to 90 degrees give no
                // rotation.
                float fDegree = MathHelper.MathDegree.Vector2ToDegree(Catapult.Instance.GetGuideNorDirection()) - 90.0f;

                objCatapultImage.transform.rotation = Quaternion.Euler(0, 0, fDegree);
            }
        }

        if (GameManager.GetGameState() == GameManager.GameState.GameClearShoot)
        {
            objCatapultImage.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// The loaded bubble is reparented before the Shot flag is set, so it moves with the firing
    /// animation.
    /// </summary>
    public void ShootBubbleAnimation()
    {
        Catapult.Instance.GetCatapultBubble().transform.SetParent(objShootBubbleParent.transform);
        objCatapultImage.GetComponent<Animator>().SetBool("Shot", true);
    }

    public void ReadyBubbleAnimation()
    {
        objCatapultImage.GetComponent<Animator>().SetBool("Shot", false);
    }

    /// <summary>
    /// Replaces the three cannon part sprites with the super-guide set.
    /// </summary>
    public void CatapultChangeSuperGuide(bool _bSuperGuide)
    {
        objCatapultImage.transform.Find("cannon00").GetComponent<Image>().sprite = sprSuperGuideCannon00;
        objCatapultImage.transform.Find("cannon01").GetComponent<Image>().sprite = sprSuperGuideCannon01;
        objCatapultImage.transform.Find("cannon02").GetComponent<Image>().sprite = sprSuperGuideCannon02;
    }


}
