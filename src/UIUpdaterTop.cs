/*
 * Updates the top HUD: the rescue count, the score, and a score bar with three star markers whose
 * thresholds come from LevelData.
 */
using UnityEngine;
using UnityEngine.UI;

using SOLVITIX;

public class UIUpdaterTop : MonoBehaviour
{
    public Text textRescue;
    public Text textScore;
    public Image imgScoreBar;
    public RectTransform[] rectStar = new RectTransform[3];
    int[] nStarScore = new int[] { 1, 2, 3 };

    /// <summary>
    /// Places stars 0 and 1 along the bar in proportion to the third threshold. With thresholds
    /// 1000, 2000 and 4000, star 0 sits at -165 + 0.25 * 300 = -90.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < 3; i++)
        {
            nStarScore[i] = LevelData.GetStarScore(i);
            rectStar[i].transform.Find("Star").gameObject.SetActive(false);
        }

        rectStar[0].localPosition = new Vector2(-165.0f + ((float)nStarScore[0] / (float)nStarScore[2]) * 300.0f, rectStar[0].localPosition.y);
        rectStar[1].localPosition = new Vector2(-165.0f + ((float)nStarScore[1] / (float)nStarScore[2]) * 300.0f, rectStar[1].localPosition.y);

        imgScoreBar.fillAmount = 0;
    }

    void Update()
    {
        if (PlayerManager.Instance == null)
        {
            return;
        }

        textRescue.text = "x"+ PlayerManager.Instance.GetRescueCount().ToString("00");
        textScore.text = ScoreManager.Instance.GetCurrentScore().ToString();

        // The bar target is score / third threshold * 0.9, set to 1 above that threshold. A score
        // of 2000 of 4000 gives 0.45.
        float fCountAmount = ((float)ScoreManager.Instance.GetCurrentScore() / (float)nStarScore[2]);
        fCountAmount *= 0.9f;

        if (ScoreManager.Instance.GetCurrentScore() > nStarScore[2])
        {
            fCountAmount = 1.0f;
        }

        // The bar only fills upward, at 0.5 per second, clamped at the target.
        if (fCountAmount > imgScoreBar.fillAmount)
        {
            imgScoreBar.fillAmount += Time.deltaTime * 0.5f;
            if (fCountAmount < imgScoreBar.fillAmount)
            {
                imgScoreBar.fillAmount = fCountAmount;
            }
        }
        
        // Stars are lit once the bar passes each threshold ratio times 0.9; the third lights at
        // 0.9. Update never turns them off.
        if ((float)nStarScore[0] / (float)nStarScore[2] * 0.9f <= imgScoreBar.fillAmount)
        {
            rectStar[0].transform.Find("Star").gameObject.SetActive(true);
        }
        if ((float)nStarScore[1] / (float)nStarScore[2] * 0.9f <= imgScoreBar.fillAmount)
        {
            rectStar[1].transform.Find("Star").gameObject.SetActive(true);
        }
        if (0.9f <= imgScoreBar.fillAmount)
        {
            rectStar[2].transform.Find("Star").gameObject.SetActive(true);
        }
    }
}
