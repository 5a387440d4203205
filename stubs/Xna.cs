// Stand-in for the XNA Framework (Microsoft.Xna.Framework and its Graphics, Input, Audio and
// GamerServices parts): only what the game calls. The game loop runs Update and Draw 60 times a
// second, the screen is lines of text on standard output, input comes from standard input, and
// sound and gamer services keep plain state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float value) : this(value, value) { }

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero
        {
            get { return new Vector2(); }
        }

        public void Normalize()
        {
            float length = (float)Math.Sqrt(X * X + Y * Y);
            X /= length;
            Y /= length;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float scale) { return new Vector2(a.X * scale, a.Y * scale); }
    }

    public struct Color
    {
        public byte R, G, B, A;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
    }

    public enum PlayerIndex
    {
        One = 0,
        Two = 1,
        Three = 2,
        Four = 3
    }

    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime)
        {
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public class GameComponent
    {
        public virtual void Update(GameTime gameTime) { }
    }

    public class GameComponentCollection : List<GameComponent> { }

    public class Game
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        bool _started;
        bool _exiting;

        public Game()
        {
            Content = new Content.ContentManager();
            Components = new GameComponentCollection();
            GraphicsDevice = new GraphicsDevice();
            InputDevice.Reset();
            Screen.Reset();
            Gamer.SignedInGamers = new SignedInGamerCollection();
            Guide.IsTrialMode = true;
            Guide.MarketplaceShown = 0;
        }

        public Content.ContentManager Content { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Starts the game, then runs a frame each sixtieth of a second of real time until Exit.
        /// Input lines typed on standard input are read from here on.
        /// </summary>
        public void Run()
        {
            InputDevice.ReadStandardInput();
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!_exiting)
            {
                if (clock.Elapsed.Ticks < frames * FrameTime.Ticks)
                {
                    Thread.Sleep(1);
                    continue;
                }
                frames++;
                RunOneFrame();
            }
        }

        /// <summary>
        /// Starts the game on the first call, then runs one Update and one Draw.
        /// </summary>
        public void RunOneFrame()
        {
            if (!_started)
            {
                _started = true;
                Initialize();
                LoadContent();
                BeginRun();
            }
            InputDevice.NextFrame();
            GameTime gameTime = new GameTime(FrameTime);
            Update(gameTime);
            Screen.Heading = GetType().Name;
            Draw(gameTime);
            Screen.Present();
        }

        public void Exit()
        {
            _exiting = true;
        }

        internal bool IsExiting
        {
            get { return _exiting; }
        }

        protected virtual void Initialize() { }
        protected virtual void LoadContent() { }
        protected virtual void BeginRun() { }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.ToArray())
                component.Update(gameTime);
        }

        protected virtual void Draw(GameTime gameTime) { }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory { get; set; }

        /// <summary>
        /// Reads no file: the asset is a new, empty one.
        /// </summary>
        public T Load<T>(string assetName) where T : new()
        {
            return new T();
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int Width;
        public int Height;
    }

    public class GraphicsDevice
    {
        public Viewport Viewport
        {
            get { return new Viewport { Width = 800, Height = 600 }; }
        }

        public void Clear(Color color) { }
    }

    public class SpriteFont { }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { }

        public void Begin() { }

        public void DrawString(SpriteFont font, string text, Vector2 position, Color color)
        {
            Screen.Line(text);
        }

        public void End() { }
    }

    /// <summary>
    /// The screen: each frame's drawn lines, printed to standard output under a heading when
    /// they differ from the last ones printed.
    /// </summary>
    internal static class Screen
    {
        static List<string> _drawing = new List<string>();
        static string _printed;

        internal static string Heading;
        internal static List<string> Lines = new List<string>();

        internal static void Reset()
        {
            _drawing = new List<string>();
            Lines = new List<string>();
            _printed = null;
        }

        internal static void Line(string text)
        {
            _drawing.Add(text);
        }

        internal static void Present()
        {
            Lines = _drawing;
            _drawing = new List<string>();
            string text = "== " + Heading + Environment.NewLine + string.Join(Environment.NewLine, Lines);
            if (text != _printed)
            {
                Console.WriteLine(text);
                _printed = text;
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Input
{
    public enum Keys
    {
        Enter,
        Escape,
        Space,
        Left,
        Up,
        Right,
        Down
    }

    public enum ButtonState
    {
        Released,
        Pressed
    }

    public struct KeyboardState
    {
        internal HashSet<Keys> Held;

        public bool IsKeyDown(Keys key)
        {
            return Held != null && Held.Contains(key);
        }
    }

    public struct GamePadButtons
    {
        public ButtonState A, Back, Start, Y;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left;
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return InputDevice.Keyboard;
        }
    }

    public static class GamePad
    {
        /// <summary>
        /// Pad one is the input device's; pads two to four press nothing.
        /// </summary>
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? InputDevice.PadOne : new GamePadState();
        }
    }

    /// <summary>
    /// The keyboard and pad one. Each line of input names what is held together for one frame:
    /// key names as in Keys, pad one's parts as Pad.A, Pad.Back, Pad.Start, Pad.Y, Pad.DPadUp,
    /// Pad.DPadDown, Pad.DPadLeft, Pad.DPadRight and Pad.LeftThumbstickUp (Down, Left, Right).
    /// Standard input is read on a background thread; a test feeds lines through Press.
    /// </summary>
    public static class InputDevice
    {
        static ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();
        static Thread _reader;

        internal static KeyboardState Keyboard;
        internal static GamePadState PadOne;

        public static void Press(params string[] names)
        {
            _lines.Enqueue(string.Join(" ", names));
        }

        internal static void Reset()
        {
            _lines = new ConcurrentQueue<string>();
            Keyboard = new KeyboardState();
            PadOne = new GamePadState();
        }

        internal static void ReadStandardInput()
        {
            if (_reader != null)
                return;
            _reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    _lines.Enqueue(line);
            });
            _reader.IsBackground = true;
            _reader.Start();
        }

        internal static void NextFrame()
        {
            string line;
            if (!_lines.TryDequeue(out line))
                line = "";
            Keyboard = new KeyboardState { Held = new HashSet<Keys>() };
            PadOne = new GamePadState();
            foreach (string name in line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Keys key;
                if (Enum.TryParse(name, out key))
                    Keyboard.Held.Add(key);
                switch (name)
                {
                    case "Pad.A": PadOne.Buttons.A = ButtonState.Pressed; break;
                    case "Pad.Back": PadOne.Buttons.Back = ButtonState.Pressed; break;
                    case "Pad.Start": PadOne.Buttons.Start = ButtonState.Pressed; break;
                    case "Pad.Y": PadOne.Buttons.Y = ButtonState.Pressed; break;
                    case "Pad.DPadUp": PadOne.DPad.Up = ButtonState.Pressed; break;
                    case "Pad.DPadDown": PadOne.DPad.Down = ButtonState.Pressed; break;
                    case "Pad.DPadLeft": PadOne.DPad.Left = ButtonState.Pressed; break;
                    case "Pad.DPadRight": PadOne.DPad.Right = ButtonState.Pressed; break;
                    case "Pad.LeftThumbstickUp": PadOne.ThumbSticks.Left.Y = 1; break;
                    case "Pad.LeftThumbstickDown": PadOne.ThumbSticks.Left.Y = -1; break;
                    case "Pad.LeftThumbstickLeft": PadOne.ThumbSticks.Left.X = -1; break;
                    case "Pad.LeftThumbstickRight": PadOne.ThumbSticks.Left.X = 1; break;
                }
            }
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public class AudioCategory { }

    /// <summary>
    /// A sound cue: its name and whether it plays, is paused or is stopped. Nothing is heard.
    /// </summary>
    public class Cue
    {
        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsStopped { get; private set; }

        public void Pause()
        {
            IsPaused = !IsStopped;
        }

        public void Resume()
        {
            IsPaused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            IsPaused = false;
            IsStopped = true;
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) { }
    }

    public class Gamer
    {
        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers { get; internal set; }
    }

    public class SignedInGamer : Gamer { }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] _gamers = new SignedInGamer[4];

        /// <summary>
        /// The gamer signed in on that pad, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return _gamers[(int)index]; }
            internal set { _gamers[(int)index] = value; }
        }
    }

    /// <summary>
    /// The sign-in and marketplace service. Sign-in takes a local profile named after the OS
    /// user; the game is in trial mode (unpaid) unless a test says otherwise; the marketplace
    /// sells nothing.
    /// </summary>
    public static class Guide
    {
        public static bool IsTrialMode { get; set; }

        internal static int MarketplaceShown;

        /// <summary>
        /// Sign-in closes the guide as soon as the profile is signed in, so it is never left up.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (int i = 0; i < paneCount; i++)
                Gamer.SignedInGamers[(PlayerIndex)i] = new SignedInGamer { Gamertag = Environment.UserName };
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            if (MarketplaceShown++ == 0)
                Console.WriteLine("Marketplace shown to player " + player);
        }
    }
}
