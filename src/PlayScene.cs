/*
 * Builds the in-game HUD as a control tree. A transparent 1024x768 parent holds two rows: a lives
 * icon, an "x" image and a count text, then a cash icon, an "x" image and a cash text. Instance
 * lazily creates one shared PlayScene, although the public constructor can still make others. GUI
 * exposes the parent so a caller can place the whole HUD at once. The Cash and LivesCount setters
 * store the value and rewrite the matching text, so the display is always set through those
 * properties.
 */
using GarageGames.Torque.GUI;
using GarageGames.Torque.XNA;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Core;

namespace DalteFen
{
    class PlayScene : GUISceneview, IGUIScreen
    {
        /// <summary>
        /// The parent control that every HUD element is attached to and that GUI returns.
        /// </summary>
        GUIText _livesText;
        GUIControl _parent;


        GUIBitmap _livesImage;
        GUIBitmap _livesXImage;

        GUIText _cashText;
        GUIBitmap _cashImage;
        GUIBitmap _cashXImage;

        /// <summary>
        /// Both counters start at 0, matching the initial "0" texts.
        /// </summary>
        int _livesCount = 0;
        int _cash = 0;

        /// <summary>
        /// Backing field for Instance, set on first access.
        /// </summary>
        static PlayScene _instance;


        public static PlayScene Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayScene();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Simple GUI control that displays lives and cash.
        /// </summary>
        public PlayScene()
        {
            /*Setup actuall controls. This is fairly straight
             * forward, there's not point in highlighting it.*/

            GUIStyle guistyle = new GUIStyle();
            // The parent is not opaque, so the scene behind it stays visible around the HUD
            // elements.
            guistyle.IsOpaque = false;

            _parent = new GUIControl();
            _parent.Style = guistyle;
            _parent.Name = "PlatformerDemoGui";
            // The parent's sizing follows the canvas width and height.
            _parent.HorizSizing = HorizSizing.Width;
            _parent.VertSizing = VertSizing.Height;
            _parent.Position = new Vector2(0, 0);
            _parent.Size = new Vector2(1024, 768);

            GUIBitmapStyle bmpstyle = new GUIBitmapStyle();
            bmpstyle.HasBorder = false;

            // The lives and cash texts get separate style objects with the same settings, so
            // either can change without affecting the other.
            GUITextStyle textStyle = new GUITextStyle();
            textStyle.FontType = "data\\font\\LivesFont";
            textStyle.TextColor[CustomColor.ColorBase] = Color.White;
            // SizeToText lets each label grow with its number; for example, going from "9" to "10"
            // widens it.
            textStyle.SizeToText = true;
            textStyle.Alignment = TextAlignment.JustifyLeft;

            GUITextStyle cashTextStyle = new GUITextStyle();
            cashTextStyle.FontType = "data\\font\\LivesFont";
            cashTextStyle.TextColor[CustomColor.ColorBase] = Color.White;
            cashTextStyle.SizeToText = true;
            cashTextStyle.Alignment = TextAlignment.JustifyLeft;

            _livesText = new GUIText();
            _livesText.Name = "LivesText";
            // The lives row runs left to right: icon at x 56, "x" at x 114, count at x 150. The
            // images sit at y 44 and y 62, the text at y 47.
            _livesText.Position = new Vector2(150, 47);
            _livesText.Style = textStyle;
            _livesText.Text = "0";
            _livesText.Visible = true;

            _livesXImage = new GUIBitmap();
            _livesXImage.Style = bmpstyle;
            _livesXImage.Position = new Vector2(114,62);
            _livesXImage.HorizSizing = HorizSizing.Right;
            _livesXImage.VertSizing = VertSizing.Bottom;
            _livesXImage.Bitmap = "data\\images\\HUD_x.png";
            _livesXImage.Visible = true;

            _livesImage = new GUIBitmap();
            _livesImage.Style = bmpstyle;
            _livesImage.Position = new Vector2(56, 44);
            _livesImage.HorizSizing = HorizSizing.Right;
            _livesImage.VertSizing = VertSizing.Bottom;
            _livesImage.Bitmap = "data\\images\\HUD_extralives.png";
            _livesImage.Visible = true;



            // Setting Folder attaches each element to the parent, so showing or hiding the parent
            // shows or hides them too.
            _livesText.Folder = _parent;
            _livesXImage.Folder = _parent;
            _livesImage.Folder = _parent;

            _cashText = new GUIText();
            _cashText.Name = "CashText";
            // The cash row uses the same vertical layout as lives: icon at x 256, "x" at x 375,
            // text at x 410.
            _cashText.Position = new Vector2(410, 47);
            _cashText.Style = cashTextStyle;
            _cashText.Text = "0";
            _cashText.Visible = true;

            _cashXImage = new GUIBitmap();
            _cashXImage.Style = bmpstyle;
            _cashXImage.Position = new Vector2(375, 62);
            _cashXImage.HorizSizing = HorizSizing.Right;
            _cashXImage.VertSizing = VertSizing.Bottom;
            _cashXImage.Bitmap = "data\\images\\HUD_x.png";
            _cashXImage.Visible = true;

            _cashImage = new GUIBitmap();
            _cashImage.Style = bmpstyle;
            _cashImage.Position = new Vector2(256, 44);
            _cashImage.HorizSizing = HorizSizing.Right;
            _cashImage.VertSizing = VertSizing.Bottom;
            _cashImage.Bitmap = "data\\images\\Money.png";
            _cashImage.Visible = true;

            _cashText.Folder = _parent;
            _cashXImage.Folder = _parent;
            _cashImage.Folder = _parent;


        }

        /// <summary>
        /// The actual GUI control.
        /// </summary>
        public GUIControl GUI
        {
            get
            {
                return _parent;
            }
        }

        public int Cash
        {
            get
            {
                return _cash;
            }
            // The text is rewritten on every assignment; for example, Cash = 250 shows "250".
            set { _cash = value; _cashText.Text = _cash.ToString(); }
        }

        public int LivesCount
        {
            get
            {
                return _livesCount;
            }
            // Like Cash, the displayed count changes only through this setter.
            set { _livesCount = value; _livesText.Text = _livesCount.ToString(); }
        }







    }
}
