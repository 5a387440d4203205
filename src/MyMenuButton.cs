/*
 * Defines a right-aligned, focusable menu button that carries an integer identifier and mirrors
 * its focus state in a Selected flag. Each button builds its own style in the constructor, so no
 * style object is shared between instances. The GUI focus system drives the flag: OnGainFocus sets
 * it and OnLoseFocus clears it, each after the base handler runs.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.SceneGraph;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Audio;
using GarageGames.Torque.Serialization;
namespace DalteFen
{
    public class MyMenuButton : GUIButton
    {
        /// <summary>
        /// False until the first OnGainFocus call, and false again after each OnLoseFocus.
        /// </summary>
        bool selected;
        int ID;

        public MyMenuButton(string text, int ID)
        {
            GUIButtonStyle MenuButtonStyle;

            MenuButtonStyle = new GUIButtonStyle();
            MenuButtonStyle.FontType = "data\\font\\MenuFont.spritefont";
            // The base colour is a light grey with alpha 100 of 255, so unfocused text is drawn
            // semi-transparent.
            MenuButtonStyle.TextColor[CustomColor.ColorBase] = new Color(200, 200, 200, 100);
            MenuButtonStyle.TextColor[CustomColor.ColorHL] = Color.Black;
            MenuButtonStyle.TextColor[CustomColor.ColorNA] = Color.Silver;
            MenuButtonStyle.TextColor[CustomColor.ColorSEL] = new Color(217, 157, 237);
            MenuButtonStyle.Alignment = TextAlignment.JustifyRight;
            MenuButtonStyle.Focusable = true;
            Style = MenuButtonStyle;
            ButtonText = text;
            this.ID = ID;
        }

        public bool Selected
        {
            get { return selected; }
        }

        public int getID
        {
            get { return ID; }
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            base.OnRender(offset, updateRect);
        }

        public override void OnLoseFocus(GUIControl newFocusCtrl)
        {
            base.OnLoseFocus(newFocusCtrl);
            selected = false;
        }

        public override void OnGainFocus(GUIControl oldFocusCtrl)
        {
            base.OnGainFocus(oldFocusCtrl);
            selected = true;
        }


        /// <summary>
        /// Reports every input event as unhandled without calling the base handler, so the base
        /// button's own input handling is skipped.
        /// </summary>
        public override bool OnInputEvent(ref TorqueInputDevice.InputEventData data)
        {
            return false;
        }
    }
}
