/*
 * Stand-in for Unity's UI components: Image, Text, Button and ScrollRect. Nothing is drawn; they
 * keep what the game sets. A text measures itself from its characters and font size, wrapping its
 * lines at the width of its rectangle.
 */
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        /// <summary> The UI rectangle of this object; an object that had a plain transform gets one. </summary>
        public RectTransform rectTransform { get { return gameObject.AddComponent<RectTransform>(); } }
    }

    public class Image : Graphic
    {
        private float mFillAmount = 1f;

        public Sprite sprite;

        public float fillAmount
        {
            get { return mFillAmount; }
            set { mFillAmount = Math.Max(0f, Math.Min(1f, value)); }
        }

        /// <summary> Sizes the rectangle to the sprite's pixels, at 100 pixels per unit. </summary>
        public void SetNativeSize()
        {
            if (!sprite) return;
            float scale = 100f / sprite.pixelsPerUnit;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }

    public class Text : Graphic
    {
        /// <summary> A character is half the font size wide; a line is 1.2 font sizes high. </summary>
        private const float CHAR_WIDTH = 0.5f;
        private const float LINE_HEIGHT = 1.2f;

        private string mText = string.Empty;

        public Font font;
        public int fontSize = 14;

        public string text
        {
            get { return mText; }
            set { mText = value ?? string.Empty; }
        }

        private string[] Lines() { return mText.Replace("\r\n", "\n").Split('\n'); }

        /// <summary> The width of the longest line, unwrapped. </summary>
        public float preferredWidth
        {
            get
            {
                float width = 0f;
                foreach (string line in Lines()) width = Math.Max(width, line.Length * fontSize * CHAR_WIDTH);
                return width;
            }
        }

        /// <summary> The height of all lines once wrapped at the rectangle's width. </summary>
        public float preferredHeight
        {
            get
            {
                if (mText.Length == 0) return 0f;
                float box = rectTransform.rect.width;
                int lines = 0;
                foreach (string line in Lines())
                {
                    float width = line.Length * fontSize * CHAR_WIDTH;
                    lines += box > 0f && width > box ? (int)Math.Ceiling(width / box) : 1;
                }
                return lines * fontSize * LINE_HEIGHT;
            }
        }
    }

    public class Button : Behaviour
    {
    }

    public class ScrollRect : Behaviour
    {
        private RectTransform mContent;

        /// <summary> The scrolled rectangle; when none was given, a child named "Content" is made for it. </summary>
        public RectTransform content
        {
            get
            {
                if (!mContent)
                {
                    GameObject go = new GameObject("Content");
                    mContent = go.AddComponent<RectTransform>();
                    mContent.SetParent(transform, false);
                }
                return mContent;
            }
            set { mContent = value; }
        }
    }
}
