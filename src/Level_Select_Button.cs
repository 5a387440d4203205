/*
 * Provides a focusable level-select button that draws a caller-supplied image with centred text.
 * While the button has focus, a fixed back image is drawn behind the image. Focus changes set the
 * selected flag that OnRender checks, and OnInputEvent returns false for every event.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.MathUtil;

namespace DalteFen
{
    class Level_Select_Button : GUIButton
    {
        GUIBitmap buttonImage;
        GUIBitmap backImage;
        bool selected;
        int ID;

        public Level_Select_Button(string text, GUIBitmap image, Vector2 position, int ID)
        {
            GUIButtonStyle selectbutton = new GUIButtonStyle();
            selectbutton.FontType = "data\\font\\MenuFont.spritefont";
            // Text is light grey and partly transparent by default, black when highlighted, silver
            // when not available and light purple when selected.
            selectbutton.TextColor[CustomColor.ColorBase] = new Color(200, 200, 200, 100);
            selectbutton.TextColor[CustomColor.ColorHL] = Color.Black;
            selectbutton.TextColor[CustomColor.ColorNA] = Color.Silver;
            selectbutton.TextColor[CustomColor.ColorSEL] = new Color(217, 157, 237);
            selectbutton.Alignment = TextAlignment.JustifyCenter;
            selectbutton.Focusable = true;
            Style = selectbutton;

            // The back image keeps its aspect ratio, is centred in both directions, sits at (56,
            // 44) and takes the size of the button image.
            backImage = new GUIBitmap();
            GUIBitmapStyle style = new GUIBitmapStyle();
            style.SizeToBitmap = false;
            style.PreserveAspectRatio = true;
            backImage.Position = new Vector2(56, 44);
            backImage.HorizSizing = GarageGames.Torque.GUI.HorizSizing.Center;
            backImage.VertSizing = GarageGames.Torque.GUI.VertSizing.Center;
            backImage.Size = image.Size;
            backImage.Style = style;
            backImage.Visible = true;

            backImage.Bitmap = "data\\images\\Back_Image.png";

            ButtonText = text;

            buttonImage = image;
            Position = position;
            // The button takes its size from its image, so the button and both bitmaps share one
            // size.
            Size = image.Size;

            // The ID is stored unchanged and exposed through getID.
            this.ID = ID;
        
        }

        public GUIBitmap Image
        {
            get { return buttonImage; }
            set { buttonImage = value; }
        }

        public bool Selected
        {
            get { return selected; }
        }

        public int getID
        {
            get { return ID; }
        }

        /// <summary>
        /// Draws the back image first, then the button image, then the base button with its text on
        /// top.
        /// </summary>
        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            if (selected)
            {
                backImage.OnRender(offset, updateRect);
            }
            buttonImage.OnRender(offset, updateRect);
            base.OnRender(offset, updateRect);
        }

        public override void OnLoseFocus(GarageGames.Torque.GUI.GUIControl newFocusCtrl)
        {
            base.OnLoseFocus(newFocusCtrl);
            selected = false;

        }
        public override void OnGainFocus(GarageGames.Torque.GUI.GUIControl oldFocusCtrl)
        {
            base.OnGainFocus(oldFocusCtrl);
            selected = true;
        }

        /// <summary>
        /// Returning false reports every input event as unhandled, which leaves it to other
        /// handlers.
        /// </summary>
        public override bool OnInputEvent(ref TorqueInputDevice.InputEventData data)
        {
            return false;
        }
    }
}
