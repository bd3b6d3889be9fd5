/*
 * Runs a small reward-claim flow across three panels in mInfos: an opening panel, a panel shown
 * when the request fails or returns nothing, and a reward panel. Pressing OK on the opening panel
 * runs GameBoost.GetCS behind an activity indicator, copies the returned counts into a queue and
 * shows the first one. Each later OK or back press shows and removes the next queued reward, and
 * once the queue is empty the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
	public class PopupCSCenter : Popup
	{
		[SerializeField] private Sprite mIconGold;
		[SerializeField] private Sprite[] mIconItems;
		[SerializeField] private GameObject[] mInfos;
		[SerializeField] private Image mImgReward;
		[SerializeField] private Text mTextRewardNum;

		/// <summary>
		/// Index into mInfos of the visible panel; when it is 0, back closes the popup, and
		/// otherwise back acts as OK.
		/// </summary>
		private int mStep = 0;
		/// <summary>
		/// Rewards still waiting to be shown, front first; null until the first successful request.
		/// </summary>
		private List<CSReward> mRewards = null;

		//--------------------------------------------------------------------------------------------------
		private void OnDestroy()
		{
			if (mRewards != null) mRewards.Clear();
			mRewards = null;
		}

		//--------------------------------------------------------------------------------------------------
		public override void Show(RectTransform _parent)
		{
			base.Show(_parent);

			SetStep(0);
		}

		//--------------------------------------------------------------------------------------------------
		private void SetStep(int _step)
		{
			mStep = _step;

			// Exactly one panel stays active, so _step must be a valid index into mInfos.
			mInfos[_step].SetActive(true);
			for (int n = 0; n < mInfos.Length; ++n) if (n != _step) mInfos[n].SetActive(false);
		}

		//--------------------------------------------------------------------------------------------------
		public override void ClickBack()
		{
			if (mStep == 0) base.ClickBack();
			else ClickOK();
		}

		//--------------------------------------------------------------------------------------------------
		public void ClickOK()
		{
			if (mStep == 0) StartCoroutine(WaitForResult());
			else if (mRewards != null && mRewards.Count > 0) CheckShowReward();
			else base.ClickBack();
		}

		//--------------------------------------------------------------------------------------------------
		private System.Collections.IEnumerator WaitForResult()
		{
			Menu.ShowActivityIndicator(PARENT);

			yield return StartCoroutine(GameBoost.Instance.GetCS());

			// Falls to panel 1 both on an error and on an empty result.
			if (GameBoost.IsError == false && GameBoost.REWARD_CNT.Count > 0)
			{
				if (mRewards == null) mRewards = new List<PopupCSCenter.CSReward>();
				mRewards.Clear();
				foreach (string _type in GameBoost.REWARD_CNT.Keys) mRewards.Add(new CSReward(_type, GameBoost.REWARD_CNT[_type]));
				CheckShowReward();
			}
			else SetStep(1);

			Menu.HideActivityIndicator();
		}

		//--------------------------------------------------------------------------------------------------
		private void CheckShowReward()
		{
			if (mRewards.Count > 0)
			{
				string _type = mRewards[0].type;
				int _cnt = mRewards[0].cnt;

				// Types other than the four listed keep whatever sprite was set before.
				if (_type.Equals("gold")) mImgReward.sprite = mIconGold;
				if (_type.Equals("item1")) mImgReward.sprite = mIconItems[0];
				if (_type.Equals("item2")) mImgReward.sprite = mIconItems[1];
				if (_type.Equals("item3")) mImgReward.sprite = mIconItems[2];
				// Formats with group separators, e.g. 1500 becomes "1,500" under a comma-separator
				// culture, and 0 stays "0".
				mTextRewardNum.text = _cnt.ToString("#,#0");
				SetStep(2);

				// Removing after display means a queue of gold 500 then item2 3 shows gold on this
				// call, item2 on the next OK, and closes on the one after.
				mRewards.RemoveAt(0);
			}
		}

		//--------------------------------------------------------------------------------------------------
		//--------------------------------------------------------------------------------------------------

		public struct CSReward
		{
			public string type;
			public int cnt;

			public CSReward(string _type, int _cnt) { type = _type; cnt = _cnt; }
		}
	}
}
