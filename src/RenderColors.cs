/*
 * Keeps the two fade colours as plain properties under a display category, with no change
 * notification, so a reader must fetch them again to see edits.
 */
using System.Windows.Media;
using System.ComponentModel;

namespace HexGenSizer
{
    class RenderColors
    {
        private Color _TopFadeColor;
        private Color _BottomFadeColor;

        public RenderColors()
        {
            // FromArgb takes alpha first, so both defaults have alpha 0 and stay fully transparent
            // until replaced.
            this._TopFadeColor = Color.FromArgb(0, 189, 210, 217);
            this._BottomFadeColor = Color.FromArgb(0, 148, 154, 156);

        }
        [Category("Display Configuration")]
        public Color TopFadeColor
        {
            get
            {
                return this._TopFadeColor;
            }
            set
            {
                this._TopFadeColor = value;
            }
        }

        [Category("Display Configuration")]
        public Color BottomFadeColor
        {
            get
            {
                return this._BottomFadeColor;
            }
            set
            {
                this._BottomFadeColor = value;
            }
        }
    }

}
