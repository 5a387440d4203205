/*
 * Heads-up display that shows the lives count and the cash total, each as an icon, an "x" bitmap
 * and a number. Instance creates one shared HUD on first use. The constructor builds a see-through
 * 1024x768 root control and attaches all six widgets to it through Folder, so showing GUI shows
 * them together. The Cash and LivesCount setters are the only places that change the displayed
 * numbers; each keeps its field and its text in step, and LivesCount also mirrors the count into
 * Game.Instance.lastLifeCount.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.MathUtil;

namespace DalteFen
{
    class GUI_HUD : GUISceneview, IGUIScreen
    {
        GUIText _livesText;
        GUIControl _parent;
        GUIBitmap _livesImage;
        GUIBitmap _livesXImage;
        GUIText _cashText;
        GUIBitmap _cashImage;
        GUIBitmap _cashXImage;
        int _livesCount = 0;
        int _cash = 0;
        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        static GUI_HUD _instance;

        public static GUI_HUD Instance
        {
            get
            {
                // Built on the first read only; every later read returns that same object, while
                // new GUI_HUD() elsewhere would make a separate HUD.
                if (_instance == null)
                {
                    _instance = new GUI_HUD();
                }
                return _instance;
            }
        }
        public GUI_HUD()
        {
            GUIStyle pGUIStyle = new GUIStyle();
            // Not opaque, so the game scene behind the HUD stays visible.
            pGUIStyle.IsOpaque = false;
            _parent = new GUIControl();
            _parent.Style = pGUIStyle;
            _parent.Name = "PlatformerDemoGui";
            // The root resizes with the screen width and height from its 1024x768 base size.
            _parent.HorizSizing = HorizSizing.Width;
            _parent.VertSizing = VertSizing.Height;
            _parent.Position = new Vector2(0, 0);
            _parent.Size = new Vector2(1024, 768);

            GUIBitmapStyle bmpStyle = new GUIBitmapStyle();
            bmpStyle.HasBorder = false;

            GUITextStyle textStyle = new GUITextStyle();
            textStyle.FontType = "data\\font\\LivesFont";
            textStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            // SizeToText lets the control widen as the number gains digits, such as going from "9"
            // to "10".
            textStyle.SizeToText = true;
            textStyle.Alignment = TextAlignment.JustifyLeft;

            // A separate style with the same settings, so the cash text can be restyled without
            // changing the lives text.
            GUITextStyle cashTextStyle = new GUITextStyle();
            cashTextStyle.FontType = "data\\font\\LivesFont";
            cashTextStyle.TextColor[CustomColor.ColorBase] = Color.Black;
            cashTextStyle.SizeToText = true;
            cashTextStyle.Alignment = TextAlignment.JustifyLeft;

            _livesText = new GUIText();
            _livesText.Name = "LivesText";
            // The lives row reads left to right: icon at x 56, "x" at 114, number at 150; the cash
            // row is built the same way at 280, 375 and 410.
            _livesText.Position = new Vector2(150, 47);
            _livesText.Style = textStyle;
            // Starts as "0" to match _livesCount until the setter first runs.
            _livesText.Text = "0";
            _livesText.Visible = true;

            _livesXImage = new GUIBitmap();
            _livesXImage.Style = bmpStyle;
            _livesXImage.Position = new Vector2(114, 62);
            _livesXImage.HorizSizing = HorizSizing.Right;
            _livesXImage.VertSizing = VertSizing.Bottom;
            _livesXImage.Bitmap = "data\\images\\HUD_x.png";
            _livesXImage.Visible = true;

            _livesImage = new GUIBitmap();
            _livesImage.Style = bmpStyle;
            _livesImage.Position = new Vector2(56, 44);
            _livesImage.HorizSizing = HorizSizing.Right;
            _livesImage.VertSizing = VertSizing.Bottom;
            _livesImage.Bitmap = "data\\images\\HUD_extralives.png";
            _livesImage.Size = new Vector2(60, 60);
            _livesImage.Visible = true;

            // Setting Folder parents each widget to _parent; a widget left out would not appear
            // when GUI is shown.
            _livesText.Folder = _parent;
            _livesXImage.Folder = _parent;
            _livesImage.Folder = _parent;

            _cashText = new GUIText();
            _cashText.Name = "CashText";
            _cashText.Position = new Vector2(410, 47);
            _cashText.Style = cashTextStyle;
            _cashText.Text = "0";
            _cashText.Visible = true;

            _cashXImage = new GUIBitmap();
            _cashXImage.Style = bmpStyle;
            _cashXImage.Position = new Vector2(375, 62);
            _cashXImage.HorizSizing = HorizSizing.Right;
            _cashXImage.VertSizing = VertSizing.Bottom;
            _cashXImage.Bitmap = "data\\images\\HUD_x.png";
            _cashXImage.Visible = true;

            _cashImage = new GUIBitmap();
            _cashImage.Style = bmpStyle;
            _cashImage.Position = new Vector2(280, 50);
            _cashImage.HorizSizing = HorizSizing.Right;
            _cashImage.VertSizing = VertSizing.Bottom;
            _cashImage.Bitmap = "data\\images\\Money.png";
            _cashImage.Size = new Vector2(90, 50);
            _cashImage.Visible = true;

            _cashText.Folder = _parent;
            _cashXImage.Folder = _parent;
            _cashImage.Folder = _parent;
        }

        #region IGUIScreen Members

        /// <summary>
        /// Root control holding every HUD widget.
        /// </summary>
        public GUIControl GUI
        {
            get { return _parent; }
        }

        public int Cash
        {
            get
            {
                return _cash;
            }
            set
            {
                // No range check: Cash = 25 shows "25", and a negative value is shown as it is.
                _cash = value;
                _cashText.Text = _cash.ToString();
            }
        }

        public int LivesCount
        {
            get
            {
                return _livesCount;
            }
            set
            {
                _livesCount = value;
                _livesText.Text = _livesCount.ToString();
                // Also records the value in Game.Instance.lastLifeCount, so the game keeps the
                // last count shown.
                Game.Instance.lastLifeCount = value;
            }
        }
        #endregion

    }
}
