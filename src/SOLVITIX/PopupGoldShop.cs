/*
 * Lists the IAP packages tagged GOLD, sorted by ORDER, as rows built from a template, and credits
 * gold when one is bought. Free-priced rows play a rewarded video instead of a store purchase.
 * Each credit saves the user, refreshes this popup's gold display and fires the optional refresh
 * callback, which is how PopupContinue updates its own balance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SOLVITIX
{
	public class PopupGoldShop : Popup
	{
		/// <summary>
		/// Y of the first row; each following row sits LIST_OFFSET_Y lower.
		/// </summary>
		private const float LIST_SY = 218f;
		private const float LIST_OFFSET_Y = 92f;

		[SerializeField] private GoldDisplayer mGoldDisplayer;
		[SerializeField] private Sprite[] mImgTags;
		[SerializeField] private RectTransform mPrefab;
		Action mOnRefesh;
		//--------------------------------------------------------------------------------------------------
		List<GoldShopItem> mGoldShopItems = new List<GoldShopItem>();

		//--------------------------------------------------------------------------------------------------
		private void OnDestroy()
		{
			if (mGoldShopItems != null) mGoldShopItems.Clear();
			mGoldShopItems = null;
			mOnRefesh = null;
		}
		//--------------------------------------------------------------------------------------------------
		public void Show(RectTransform _parent, Action _onRefresh, Action _onClose)
		{
			base.Show(_parent, _onClose);

			List<IAP.Book> _books = IAP.GetBooks();
			List<IAP.Book> _books_tmp = new List<IAP.Book>();
			for (int i = 0; i < _books.Count; i++)
			{
				if (_books[i].IAP_ITEM_TYPE.Equals("GOLD"))
					_books_tmp.Add(_books[i]);
			}
			// Sorts by ascending ORDER. List.Sort is not stable, so packages with equal ORDER may
			// appear in any order.
			_books_tmp.Sort((_a, _b) =>
			{
				if (_a.ORDER < _b.ORDER) return -1;
				else return _a.ORDER > _b.ORDER ? 1 : 0;
			});
			RectTransform _rect = mPrefab;
			Transform _parentPref = mPrefab.parent;
			for (int n = 0; n < _books_tmp.Count; n++)
			{
				// The template itself becomes the first row, so rows sit at y 218, 126, 34, -58
				// and so on.
				if (n > 0) _rect = Instantiate(mPrefab);
				_rect.SetParent(_parentPref);
				_rect.localScale = mPrefab.localScale;
				_rect.localPosition = new Vector3(0f, LIST_SY - n * LIST_OFFSET_Y, 0f);

				mGoldShopItems.Add(_rect.GetComponent<GoldShopItem>());
				IAP.Book _book = _books_tmp[n];
				Sprite _sp = null;
				// The tag sprite is matched by asset name; an empty TAG_ICON or no matching name
				// leaves the row without a tag.
				if (string.IsNullOrEmpty(_book.TAG_ICON) == false)
				{
					for (int z = 0; z < mImgTags.Length; z++)
					{
						if (mImgTags[z].name.Equals(_book.TAG_ICON))
						{
							_sp = mImgTags[z];
							break;
						}
					}
				}
				mGoldShopItems[n].Set(_book.IAP_ID, _sp, _book.IAP_QTY, _book.BONUS, _book.IAP_PRICE <= 0 ? true : false, (_id) =>
				{
					ClickButton(_id);
				});
			}
			mOnRefesh = _onRefresh;
		}

		//--------------------------------------------------------------------------------------------------
		private void ClickButton(int _id)
		{
			IAP.Book _book = IAP.GetBook(_id);
			if (_book.IAP_PRICE <= 0)
			{
				User.ShowVideoAds(PARENT, (_b) =>
				{
					if (_b == true)
					{
						// Free rows grant IAP.ADD_FREE_GOLD_CNT, not the package quantity.
						ApplyGold(IAP.ADD_FREE_GOLD_CNT);
					}
				});
				return;
			}

			// The indicator stays up until the store reports back, and gold is added only on
			// success.
			Menu.ShowActivityIndicator(PARENT);
			IAPMgr.Instance.Purchase(IAP.GetPID(_book), (_result) =>
			{
				Menu.HideActivityIndicator();
				if (_result)
				{
					ApplyGold(_book.IAP_QTY);
				}
			});
		}

		//--------------------------------------------------------------------------------------------------
		private void ApplyGold(int _gold)
		{
			User.GOLD += _gold;
			User.Save();

			mGoldDisplayer.Refresh();

			if (mOnRefesh != null) mOnRefesh();
		}
	}
}
