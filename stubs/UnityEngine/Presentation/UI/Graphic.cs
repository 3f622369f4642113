// Stand-in for the Unity engine (UnityEngine.UI): the drawn UI elements. Nothing is drawn; each
// keeps what is set so the game and the host can read it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        private Color m_color = Color.white;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string m_text = string.Empty;
        private Font m_font;
        private int m_fontSize = 14;
        private FontStyle m_fontStyle = FontStyle.Normal;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        public int fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        /// <summary>
        /// A plain estimate of the one-line width: half the font size for an ASCII character, the
        /// full size for any other.
        /// </summary>
        public virtual float preferredWidth
        {
            get { return Font.EstimateWidth(m_text, m_fontSize); }
        }
    }

    public class Image : MaskableGraphic
    {
        private Sprite m_sprite;
        private float m_fillAmount = 1f;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        /// <summary>
        /// Kept between 0 and 1.
        /// </summary>
        public float fillAmount
        {
            get { return m_fillAmount; }
            set { m_fillAmount = System.Math.Clamp(value, 0f, 1f); }
        }
    }
}
