// Stand-in for Torque X's GUI (GarageGames.Torque.GUI): controls, styles and the canvas, which
// shows one content control and a list of dialogs. The screen is a renderer stand-in: each frame
// the canvas calls OnRender on the content, each dialog and their visible children, and the
// controls write lines of text (images by path, texts, buttons with focus marked ">").
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace GarageGames.Torque.GUI
{
    public delegate void OnSplashFinished();

    public delegate void OnWakeDelegate(GUIControl control);

    public delegate void OnButtonSelected();

    public interface IGUIScreen { }

    public enum CustomColor
    {
        ColorBase,
        ColorHL,
        ColorNA,
        ColorSEL
    }

    public enum TextAlignment
    {
        JustifyLeft,
        JustifyRight,
        JustifyCenter
    }

    public enum HorizSizing
    {
        None,
        Right,
        Width,
        Center
    }

    public enum VertSizing
    {
        None,
        Bottom,
        Height,
        Center
    }

    public class ColorCollection
    {
        readonly Dictionary<CustomColor, Color> _colors = new Dictionary<CustomColor, Color>();

        public Color this[CustomColor index]
        {
            set { _colors[index] = value; }
        }
    }

    public class GUIStyle
    {
        public bool IsOpaque { get; set; }
        public bool HasBorder { get; set; }
        public bool Focusable { get; set; }
    }

    public class GUIBitmapStyle : GUIStyle
    {
        public GUIBitmapStyle()
        {
            SizeToBitmap = true;
        }

        public bool SizeToBitmap { get; set; }
        public bool PreserveAspectRatio { get; set; }
    }

    public class GUISplashStyle : GUIBitmapStyle
    {
        public float FadeInSec { get; set; }
        public float FadeWaitSec { get; set; }
        public float FadeOutSec { get; set; }
        public string Bitmap { get; set; }
    }

    public class GUITextStyle : GUIStyle
    {
        public GUITextStyle()
        {
            TextColor = new ColorCollection();
        }

        public string FontType { get; set; }
        public ColorCollection TextColor { get; private set; }
        public bool SizeToText { get; set; }
        public TextAlignment Alignment { get; set; }
    }

    public class GUIButtonStyle : GUITextStyle { }

    public class GUIControl
    {
        GUIControl _folder;
        internal readonly List<GUIControl> Children = new List<GUIControl>();

        public GUIControl()
        {
            Visible = true;
        }

        public string Name { get; set; }
        public virtual GUIStyle Style { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Size { get; set; }
        public bool Visible { get; set; }
        public HorizSizing HorizSizing { get; set; }
        public VertSizing VertSizing { get; set; }
        public OnWakeDelegate OnGUIWake { get; set; }
        public InputMap InputMap { get; set; }
        internal bool HasFocus { get; private set; }

        /// <summary>
        /// Setting it makes this control a child of that one.
        /// </summary>
        public GUIControl Folder
        {
            get { return _folder; }
            set
            {
                if (_folder != null)
                    _folder.Children.Remove(this);
                _folder = value;
                if (_folder != null)
                    _folder.Children.Add(this);
            }
        }

        public virtual void OnRender(Vector2 offset, RectangleF updateRect) { }

        public virtual void OnGainFocus(GUIControl oldFocusCtrl)
        {
            HasFocus = true;
        }

        public virtual void OnLoseFocus(GUIControl newFocusCtrl)
        {
            HasFocus = false;
        }

        public virtual bool OnInputEvent(ref TorqueInputDevice.InputEventData data)
        {
            return false;
        }

        public virtual void OnAddToFolder() { }

        public virtual void OnRemoveFromFolder() { }

        internal void Render(Vector2 offset)
        {
            if (!Visible)
                return;
            OnRender(offset + Position, new RectangleF());
            foreach (GUIControl child in Children.ToArray())
                child.Render(offset + Position);
        }
    }

    public class GUIText : GUIControl
    {
        string _text;

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                SizeToText();
            }
        }

        public override GUIStyle Style
        {
            get { return base.Style; }
            set
            {
                base.Style = value;
                SizeToText();
            }
        }

        /// <summary>
        /// With SizeToText, a fixed cell of 16 x 24 a character.
        /// </summary>
        void SizeToText()
        {
            // The style's FontType is never consulted, whereas Torque X measures the text with the
            // style's font.
            GUITextStyle style = Style as GUITextStyle;
            if (style != null && style.SizeToText && _text != null)
                Size = new Vector2(_text.Length * 16, 24);
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            if (!string.IsNullOrEmpty(_text))
                Screen.Line("text: " + _text);
        }
    }

    public class GUIBitmap : GUIControl
    {
        string _bitmap;

        /// <summary>
        /// When the style sizes to the bitmap (the default), the size is read from the PNG file.
        /// </summary>
        public string Bitmap
        {
            get { return _bitmap; }
            set
            {
                _bitmap = value;
                GUIBitmapStyle style = Style as GUIBitmapStyle;
                string path = ImageFile(value);
                // Size comes only from a PNG file's header, the big-endian width and height in its
                // IHDR chunk. Torque X sizes to the texture it loads; here a missing file leaves
                // Size unchanged.
                if ((style == null || style.SizeToBitmap) && File.Exists(path))
                {
                    byte[] header = new byte[24];
                    using (FileStream stream = File.OpenRead(path))
                        stream.ReadExactly(header, 0, 24);
                    Size = new Vector2(header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19], header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23]);
                }
            }
        }

        internal static string ImageFile(string bitmap)
        {
            string path = bitmap.Replace('\\', '/');
            return path.EndsWith(".png") ? path : path + ".png";
        }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            Screen.Line("image: " + ImageFile(_bitmap));
        }
    }

    public class GUIButton : GUIControl
    {
        public string ButtonText { get; set; }
        public OnButtonSelected OnSelectedDelegate { get; set; }

        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            Screen.Line("button: " + (HasFocus ? "> " : "") + (string.IsNullOrEmpty(ButtonText) ? Name : ButtonText));
        }
    }

    /// <summary>
    /// Shows its style's bitmap for FadeInSec + FadeWaitSec + FadeOutSec seconds of ticks once
    /// it is put up, then calls OnFadeFinished once.
    /// </summary>
    public class GUISplash : GUIBitmap, ITickObject
    {
        float _elapsed;
        bool _finished;

        public OnSplashFinished OnFadeFinished { get; set; }

        public override void OnAddToFolder()
        {
            base.OnAddToFolder();
            ProcessList.Instance.AddTickCallback(this);
        }

        public void ProcessTick(Move move, float elapsed)
        {
            GUISplashStyle style = (GUISplashStyle)Style;
            _elapsed += elapsed;
            if (!_finished && _elapsed >= style.FadeInSec + style.FadeWaitSec + style.FadeOutSec)
            {
                _finished = true;
                ProcessList.Instance.RemoveObject(this);
                if (OnFadeFinished != null)
                    OnFadeFinished();
            }
        }

        public void InterpolateTick(float k) { }

        /// <summary>
        /// Writes the style's bitmap every frame with no fade, unlike Torque X's splash, which
        /// fades the image in and out over the style's times.
        /// </summary>
        public override void OnRender(Vector2 offset, RectangleF updateRect)
        {
            Screen.Line("image: " + ImageFile(((GUISplashStyle)Style).Bitmap));
        }
    }

    public class GUISceneview : GUIControl
    {
        /// <summary>
        /// Camera is only stored. Unlike Torque X's scene view, this control draws nothing of the
        /// scene and writes no line.
        /// </summary>
        public T2DSceneCamera Camera { get; set; }
    }

    /// <summary>
    /// One content control and a list of dialogs, each control shown once. A control put up gets
    /// OnAddToFolder and its OnGUIWake; one replaced or popped gets OnRemoveFromFolder.
    /// </summary>
    public class GUICanvas
    {
        GUIControl _content;
        internal readonly List<GUIControl> Dialogs = new List<GUIControl>();

        public static GUICanvas Instance { get; internal set; }

        public GUIControl LetterBoxControl { get; set; }

        internal GUIControl ContentControl
        {
            get { return _content; }
        }

        public void SetContentControl(GUIControl control)
        {
            if (control == _content)
                return;
            GUIControl replaced = _content;
            bool shown = Dialogs.Remove(control);
            _content = control;
            if (replaced != null)
                replaced.OnRemoveFromFolder();
            if (!shown)
                Wake(control);
        }

        /// <summary>
        /// The layer argument is ignored and dialogs render in push order, whereas Torque X orders
        /// dialogs by layer.
        /// </summary>
        public void PushDialogControl(GUIControl control, int layer)
        {
            if (control == _content || Dialogs.Contains(control))
                return;
            Dialogs.Add(control);
            Wake(control);
        }

        public void PopDialogControl(GUIControl control)
        {
            if (Dialogs.Remove(control))
                control.OnRemoveFromFolder();
        }

        static void Wake(GUIControl control)
        {
            control.OnAddToFolder();
            if (control.OnGUIWake != null)
                control.OnGUIWake(control);
        }

        internal void Render()
        {
            Screen.Heading = _content == null ? "" : _content.Name;
            if (_content != null)
                _content.Render(Vector2.Zero);
            foreach (GUIControl dialog in Dialogs.ToArray())
                dialog.Render(Vector2.Zero);
        }
    }
}
