/*
 * Builds a lives display made of a transparent full-screen parent control holding a life icon, an
 * X icon and a numeric count. Instance creates one object on first access and returns that same
 * object afterwards. GUI hands out the parent so callers can place the whole display at once.
 * Setting LivesCount stores the value and rewrites the count text.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Platform;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.GUI;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.T2D;
namespace DalteFen
{
    /// <summary>
    /// Heads-up display showing the player's remaining lives.
    /// </summary>
    internal class PlatformerDemoGUI
    {
        /// <summary>
        /// Created on the first read of Instance, but because the constructor is public, separate
        /// instances can still be built directly.
        /// </summary>
        private static PlatformerDemoGUI _instance = null;
        /// <summary>
        /// Starts at 0 while the text shows "5", so the two disagree until LivesCount is first
        /// assigned.
        /// </summary>
        private int _livesCount;
        private GUIControl _parent;
        private GUIText _livesText;
        private GUIBitmap _livesImage;
        private GUIBitmap _livesXImage;

        /// <summary>
        /// Returns an instance of this singleton.
        /// </summary>
        public static PlatformerDemoGUI Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new PlatformerDemoGUI();
                return _instance;
            }
        }

        public PlatformerDemoGUI()
        {
            GUIStyle doubleBufferedStyle = new GUIStyle();
            // A non-opaque parent lets the scene behind the full-screen control stay visible.
            doubleBufferedStyle.IsOpaque = false;

            GUIBitmapStyle noBorderBitmapStyle = new GUIBitmapStyle();
            noBorderBitmapStyle.HasBorder = false;

            GUITextStyle livesTextStyle = new GUITextStyle();
            livesTextStyle.FontType = "data\\font\\LivesFont";
            livesTextStyle.TextColor[CustomColor.ColorBase] = Color.White;
            // With SizeToText and left justification, the control grows with its text, so a
            // two-digit count such as "12" extends rightward from x=150 instead of being clipped.
            livesTextStyle.SizeToText = true;
            livesTextStyle.Alignment = TextAlignment.JustifyLeft;

            _parent = new GUIControl();
            _parent.Style = doubleBufferedStyle;
            _parent.Name = "PlatformerDemoGui";
            // These sizing modes let the parent stretch with its container, starting from the
            // 1024x768 base size set below.
            _parent.HorizSizing = HorizSizing.Width;
            _parent.VertSizing = VertSizing.Height;
            _parent.Position = new Vector2(0, 0);
            _parent.Size = new Vector2(1024, 768);
          
            // create the lives counter text
            _livesText = new GUIText();
            _livesText.Name = "LivesText";
            // Positions are relative to the parent, giving left to right the life icon at x=56,
            // the X icon at x=114 and the count at x=150.
            _livesText.Position = new Vector2(150.0f, 47);
            _livesText.Style = livesTextStyle;
            
            _livesText.Text = "5";
            _livesText.Visible = true;

            // X icon
            _livesXImage = new GUIBitmap();
            _livesXImage.Style = noBorderBitmapStyle;
             _livesXImage.Position = new Vector2(114, 62);
            // Fixed sizing keeps the icons at their pixel size and position when the parent is
            // stretched.
            _livesXImage.HorizSizing = HorizSizing.None;
            _livesXImage.VertSizing = VertSizing.None;
            _livesXImage.Bitmap = @"data\images\HUD_x.png";
            _livesXImage.Visible = true;

            // Life icon
            _livesImage = new GUIBitmap();
            _livesImage.Style = noBorderBitmapStyle;
            _livesImage.Position = new Vector2(56, 44);
            _livesImage.HorizSizing = HorizSizing.None;
            _livesImage.VertSizing = VertSizing.None;
            _livesImage.Bitmap = @"data\images\HUD_extralives.png";
            _livesImage.Visible = true;

            // add the instances to the parent control
            _livesText.Folder = _parent;
             _livesXImage.Folder = _parent;
            _livesImage.Folder = _parent;
        }

        /// <summary>
        /// The parent control holding all elements of this display.
        /// </summary>
        public GUIControl GUI
        {
            get { return _parent; }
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
                if (_livesText != null)
                {
                      // The value is shown as-is with no clamping, so 3 renders "3" and -1 renders
                      // "-1".
                      _livesText.Text = value.ToString();
                }
            }
        }
    }
}
