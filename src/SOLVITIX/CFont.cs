/*
 * Builds one shared dynamic UI font from an installed OS font and applies it to the Text component
 * on the same object. UITextFont assigns FONT only when it first finds its Text in OnEnable, and
 * then fills the text from TextData whenever a positive ID is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLVITIX
{
	public class CFont : MonoBehaviour
	{
		private static Font mFont = null;
		/// <summary>
		/// Built on first read, so the OS font scan runs only once unless Init is called again.
		/// </summary>
		public static Font FONT { get { if (mFont == null) Init(); return mFont; } }

		public static void Init()
		{
			if (mFont != null)
				Destroy(mFont);

			mFont = null;
			for (int i = 0; i < Font.GetOSInstalledFontNames().Length; ++i)
			{
				string font = Font.GetOSInstalledFontNames()[i].ToLower();
				// Matching is done on the lowercased name, and the first match in the OS list
				// wins; if nothing matches, Arial at size 16 is used.
				if (font.IndexOf("droid sans") >= 0 || font.IndexOf("sans-serif") >= 0 || font.IndexOf("noto") >= 0)
				{
					mFont = Font.CreateDynamicFontFromOSFont(font, 16);
					break;
				}
			}

			if (mFont == null)
				mFont = Font.CreateDynamicFontFromOSFont("Arial", 16);
		}
	}


	[ExecuteInEditMode]
	public class UITextFont : MonoBehaviour
	{
		#region private
		[SerializeField] private int m_LocalizingTextID;
		private Text mText;
		#endregion
		#region public
		#region property
		public int ID { get { return m_LocalizingTextID; } set { m_LocalizingTextID = value;    Refresh(); } }
		public string TEXT { get { return mText.text; } set { mText.text = value; } }
		public float WIDTH { get { return mText.preferredWidth; } }
		public float HEIGHT { get { return mText.preferredHeight; } }
		public float ALPHA { set { Color c = mText.color; c.a = value; mText.color = c; } }
		#endregion

		private void OnEnable()
		{
			if (mText==null)
			{
				mText = GetComponent<Text>();
				if(mText!=null && CFont.FONT!=null)
				{
					mText.font = CFont.FONT;
				}
			}
			Refresh();
		}
		public void Refresh()
		{
			// An ID of zero or below leaves the existing text as it is.
			if (m_LocalizingTextID <= 0 || mText == null)
				return;

			mText.text = TextData.GetText(m_LocalizingTextID);
		}
		#endregion
	}
}
