// Stand-in for the Torque X engine's core: objects and components, the object database, scene
// loading, ticking with moves, input maps, the engine component, the game class and sound. Only
// what the game calls. A level's scene objects come from a reader function that a test or
// harness sets (SceneLoader.SceneReader), standing in for the engine's scene file reader.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GarageGames.Torque.Core;
using GarageGames.Torque.GUI;
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.Platform;
using GarageGames.Torque.SFX;
using GarageGames.Torque.Sim;
using GarageGames.Torque.Util;
using GarageGames.Torque.XNA;

namespace GarageGames.Torque.Core
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TorqueXmlSchemaType : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TorqueXmlSchemaDependency : Attribute
    {
        public Type Type { get; set; }
    }

    public struct TorqueObjectType
    {
        internal ulong Bits;

        public static TorqueObjectType operator +(TorqueObjectType a, TorqueObjectType b)
        {
            return new TorqueObjectType { Bits = a.Bits | b.Bits };
        }
    }

    public class TorqueObject
    {
        TorqueObjectType _objectType;

        public TorqueObject()
        {
            Components = new TorqueComponentContainer();
        }

        public string Name { get; set; }
        public TorqueComponentContainer Components { get; private set; }

        public void SetObjectType(TorqueObjectType type, bool set)
        {
            _objectType.Bits = set ? _objectType.Bits | type.Bits : _objectType.Bits & ~type.Bits;
        }

        public bool TestObjectType(TorqueObjectType type)
        {
            return (_objectType.Bits & type.Bits) != 0;
        }

        /// <summary>
        /// A copy without a name, its components copied through CopyTo.
        /// </summary>
        internal TorqueObject Clone()
        {
            TorqueObject copy = (TorqueObject)MemberwiseClone();
            copy.Name = null;
            copy.Components = new TorqueComponentContainer();
            foreach (TorqueComponent component in Components.All)
            {
                TorqueComponent componentCopy = (TorqueComponent)Activator.CreateInstance(component.GetType());
                component.CopyTo(componentCopy);
                copy.Components.AddComponent(componentCopy);
            }
            return copy;
        }
    }

    public class TorqueComponentContainer
    {
        internal readonly List<TorqueComponent> All = new List<TorqueComponent>();

        public void AddComponent(TorqueComponent component)
        {
            All.Add(component);
        }

        public T FindComponent<T>() where T : class
        {
            return All.OfType<T>().FirstOrDefault();
        }
    }

    public class TorqueComponent
    {
        public TorqueObject Owner { get; private set; }

        internal bool Register(TorqueObject owner)
        {
            return _OnRegister(owner);
        }

        internal void PostRegister()
        {
            _PostRegister();
        }

        internal void Unregister()
        {
            _OnUnregister();
        }

        protected virtual bool _OnRegister(TorqueObject owner)
        {
            Owner = owner;
            return true;
        }

        protected virtual void _PostRegister() { }

        protected virtual void _OnUnregister() { }

        public virtual void CopyTo(TorqueComponent obj) { }
    }

    public class TorqueObjectDatabase
    {
        internal readonly List<TorqueObject> Objects = new List<TorqueObject>();

        public static TorqueObjectDatabase Instance { get; internal set; }

        /// <summary>
        /// Registers each component (_OnRegister), then lets each finish (_PostRegister).
        /// </summary>
        public bool Register(TorqueObject obj)
        {
            Objects.Add(obj);
            foreach (TorqueComponent component in obj.Components.All.ToArray())
            {
                if (!component.Register(obj))
                    return false;
            }
            foreach (TorqueComponent component in obj.Components.All.ToArray())
                component.PostRegister();
            return true;
        }

        internal void Unregister(TorqueObject obj)
        {
            if (!Objects.Remove(obj))
                return;
            foreach (TorqueComponent component in obj.Components.All.ToArray())
                component.Unregister();
            ProcessList.Instance.RemoveObject(obj);
        }

        public T FindObject<T>(string name) where T : TorqueObject
        {
            return Objects.OfType<T>().FirstOrDefault(o => o.Name == name);
        }

        /// <summary>
        /// A copy of the named object, or null when there is none.
        /// </summary>
        public T CloneObject<T>(string name) where T : TorqueObject
        {
            T template = FindObject<T>(name);
            return template == null ? null : (T)template.Clone();
        }
    }

    public class TorqueSceneData
    {
        internal List<TorqueObject> Objects = new List<TorqueObject>();
    }

    /// <summary>
    /// Loads and unloads scenes. The scene files are engine scenes made in the level editor; their
    /// objects come from SceneReader, which a test or harness sets.
    /// </summary>
    public class SceneLoader
    {
        readonly List<KeyValuePair<string, TorqueSceneData>> _scenes = new List<KeyValuePair<string, TorqueSceneData>>();

        public static Func<string, IEnumerable<TorqueObject>> SceneReader;

        public Action<string, TorqueSceneData> OnSceneLoaded { get; set; }
        public Action<string, TorqueSceneData> OnSceneUnloaded { get; set; }

        public void Load(string sceneFile)
        {
            IEnumerable<TorqueObject> objects = SceneReader == null ? null : SceneReader(sceneFile);
            if (objects == null)
                throw new System.IO.FileNotFoundException("Scene file not found: " + sceneFile, sceneFile);
            TorqueSceneData scene = new TorqueSceneData();
            scene.Objects.AddRange(objects);
            _scenes.Add(new KeyValuePair<string, TorqueSceneData>(sceneFile, scene));
            foreach (TorqueObject obj in scene.Objects)
                TorqueObjectDatabase.Instance.Register(obj);
            if (OnSceneLoaded != null)
                OnSceneLoaded(sceneFile, scene);
        }

        public void Unload(string sceneFile)
        {
            int index = _scenes.FindLastIndex(s => s.Key == sceneFile);
            if (index < 0)
                return;
            TorqueSceneData scene = _scenes[index].Value;
            _scenes.RemoveAt(index);
            foreach (TorqueObject obj in scene.Objects)
                TorqueObjectDatabase.Instance.Unregister(obj);
            if (OnSceneUnloaded != null)
                OnSceneUnloaded(sceneFile, scene);
        }

        public void UnloadLastScene()
        {
            if (_scenes.Count > 0)
                Unload(_scenes[_scenes.Count - 1].Key);
        }
    }
}

namespace GarageGames.Torque.Util
{
    public struct ReadOnlyArray<T>
    {
        readonly T[] _items;

        internal ReadOnlyArray(T[] items)
        {
            _items = items;
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }
    }
}

namespace GarageGames.Torque.MathUtil
{
    /// <summary>
    /// An empty struct in this stub, unlike the Torque X RectangleF, which holds a position and a
    /// size.
    /// </summary>
    public struct RectangleF { }
}

namespace GarageGames.Torque.Sim
{
    public interface ITickObject
    {
        void ProcessTick(Move move, float elapsed);
        void InterpolateTick(float k);
    }

    public class MoveStick
    {
        public float X { get; internal set; }
        public float Y { get; internal set; }
    }

    public class MoveButton
    {
        public bool Pushed { get; internal set; }
    }

    public class Move
    {
        internal readonly MoveStick[] StickList = { new MoveStick(), new MoveStick() };
        internal readonly MoveButton[] ButtonList = Enumerable.Range(0, 8).Select(i => new MoveButton()).ToArray();

        public ReadOnlyArray<MoveStick> Sticks
        {
            get { return new ReadOnlyArray<MoveStick>(StickList); }
        }

        public ReadOnlyArray<MoveButton> Buttons
        {
            get { return new ReadOnlyArray<MoveButton>(ButtonList); }
        }

        internal void Clear()
        {
            foreach (MoveStick stick in StickList)
                stick.X = stick.Y = 0;
            foreach (MoveButton button in ButtonList)
                button.Pushed = false;
        }
    }

    public class MoveManager
    {
        internal readonly Move Move = new Move();
    }

    public enum MoveMapTypes
    {
        Button,
        StickAnalogHorizontal,
        StickAnalogVertical
    }

    /// <summary>
    /// Ticks its objects once a frame with the frame's seconds and the move of the MoveManager set
    /// for the object or its owner (null when none is set).
    /// </summary>
    public class ProcessList
    {
        readonly List<KeyValuePair<object, ITickObject>> _ticking = new List<KeyValuePair<object, ITickObject>>();
        readonly Dictionary<object, MoveManager> _moveManagers = new Dictionary<object, MoveManager>(ReferenceEqualityComparer.Instance);

        public static ProcessList Instance { get; internal set; }

        public void AddTickCallback(ITickObject tickObject)
        {
            AddTickCallback(tickObject, tickObject);
        }

        public void AddTickCallback(object owner, ITickObject tickObject)
        {
            if (!_ticking.Any(t => t.Value == tickObject))
                _ticking.Add(new KeyValuePair<object, ITickObject>(owner, tickObject));
        }

        public void RemoveObject(object obj)
        {
            _ticking.RemoveAll(t => t.Key == obj || t.Value == obj);
        }

        public void SetMoveManager(object obj, MoveManager moveManager)
        {
            _moveManagers[obj] = moveManager;
        }

        public MoveManager GetMoveManager(object obj)
        {
            MoveManager moveManager;
            return _moveManagers.TryGetValue(obj, out moveManager) ? moveManager : null;
        }

        public void ClearMoveManager(MoveManager moveManager)
        {
            foreach (object obj in _moveManagers.Where(m => m.Value == moveManager).Select(m => m.Key).ToList())
                _moveManagers.Remove(obj);
        }

        internal void Tick(float elapsed)
        {
            foreach (KeyValuePair<object, ITickObject> entry in _ticking.ToArray())
            {
                if (!_ticking.Contains(entry))
                    continue;
                MoveManager moveManager = GetMoveManager(entry.Value) ?? GetMoveManager(entry.Key);
                entry.Value.ProcessTick(moveManager == null ? null : moveManager.Move, elapsed);
            }
        }
    }

    public class TorqueInputDevice
    {
        public struct InputEventData { }
    }

    /// <summary>
    /// Binds keys, pad buttons and sticks to move slots of its MoveManager, or keys to commands.
    /// </summary>
    public class InputMap
    {
        class Binding
        {
            public int Device;
            public int Object;
            public MoveMapTypes Type;
            public int Index;
            public Action Held;
            public Action Pressed;
        }

        List<Binding> _bindings = new List<Binding>();

        public string Name { get; set; }
        public MoveManager MoveManager { get; set; }

        public void BindMove(int deviceNumber, int objectId, MoveMapTypes type, int index)
        {
            _bindings.Add(new Binding { Device = deviceNumber, Object = objectId, Type = type, Index = index });
        }

        /// <summary>
        /// heldDelegate runs each frame the key is held, pressedDelegate when it goes down.
        /// </summary>
        public void BindCommand(int deviceNumber, int objectId, Action heldDelegate, Action pressedDelegate)
        {
            _bindings.Add(new Binding { Device = deviceNumber, Object = objectId, Held = heldDelegate, Pressed = pressedDelegate, Index = -1 });
        }

        public InputMap CloneInputMap()
        {
            return new InputMap { Name = Name, MoveManager = MoveManager, _bindings = new List<Binding>(_bindings) };
        }

        /// <summary>
        /// Takes a held key, button or stick axis when it is bound here.
        /// </summary>
        internal bool Take(int device, int objectId, float value, bool wentDown)
        {
            List<Binding> bound = _bindings.Where(b => b.Device == device && b.Object == objectId).ToList();
            foreach (Binding binding in bound)
            {
                if (binding.Index < 0)
                {
                    if (binding.Held != null)
                        binding.Held();
                    if (wentDown && binding.Pressed != null)
                        binding.Pressed();
                }
                else if (MoveManager == null) { }
                else if (binding.Type == MoveMapTypes.Button)
                    MoveManager.Move.ButtonList[binding.Index].Pushed = true;
                else if (binding.Type == MoveMapTypes.StickAnalogHorizontal)
                    MoveManager.Move.StickList[binding.Index].X = value;
                else
                    MoveManager.Move.StickList[binding.Index].Y = value;
            }
            return bound.Count > 0;
        }

        internal void ClearMove()
        {
            if (MoveManager != null)
                MoveManager.Move.Clear();
        }
    }

    /// <summary>
    /// Devices "keyboard" and "gamepad0" to "gamepad3", and the stack of input maps. Each frame
    /// every held key, button or stick axis goes to the maps from the top down; the first that
    /// binds it takes it.
    /// </summary>
    public class InputManager
    {
        static readonly string[] Devices = { "keyboard", "gamepad0", "gamepad1", "gamepad2", "gamepad3" };

        internal readonly List<InputMap> Maps = new List<InputMap>();
        HashSet<KeyValuePair<int, int>> _lastHeld = new HashSet<KeyValuePair<int, int>>();

        public static InputManager Instance { get; internal set; }

        public int FindDevice(string name)
        {
            return Array.IndexOf(Devices, name);
        }

        public void PushInputMap(InputMap map)
        {
            Maps.Add(map);
        }

        public void PopInputMap(InputMap map)
        {
            Maps.Remove(map);
        }

        internal void Process()
        {
            List<InputMap> maps = Maps.AsEnumerable().Reverse().ToList();
            foreach (InputMap map in maps)
                map.ClearMove();

            List<KeyValuePair<KeyValuePair<int, int>, float>> held = new List<KeyValuePair<KeyValuePair<int, int>, float>>();
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                if (Keyboard.GetState().IsKeyDown(key))
                    held.Add(Held(0, (int)key, 1));
            }
            // Only A, Start, Y, the D-pad and the left stick's two axes are read from each pad
            // here, so bindings to any other pad button, trigger or the right stick never fire in
            // this stub, unlike the engine's gamepad device, which reports them all.
            for (int pad = 0; pad < 4; pad++)
            {
                GamePadState state = GamePad.GetState((PlayerIndex)pad);
                int device = pad + 1;
                if (state.Buttons.A == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.A, 1));
                if (state.Buttons.Start == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.Start, 1));
                if (state.Buttons.Y == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.Y, 1));
                if (state.DPad.Up == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.DPadUp, 1));
                if (state.DPad.Down == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.DPadDown, 1));
                if (state.DPad.Left == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.DPadLeft, 1));
                if (state.DPad.Right == ButtonState.Pressed) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.DPadRight, 1));
                if (state.ThumbSticks.Left.X != 0) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.LeftThumbX, state.ThumbSticks.Left.X));
                if (state.ThumbSticks.Left.Y != 0) held.Add(Held(device, (int)XGamePadDevice.GamePadObjects.LeftThumbY, state.ThumbSticks.Left.Y));
            }

            HashSet<KeyValuePair<int, int>> nowHeld = new HashSet<KeyValuePair<int, int>>();
            foreach (KeyValuePair<KeyValuePair<int, int>, float> input in held)
            {
                nowHeld.Add(input.Key);
                bool wentDown = !_lastHeld.Contains(input.Key);
                foreach (InputMap map in maps)
                {
                    if (map.Take(input.Key.Key, input.Key.Value, input.Value, wentDown))
                        break;
                }
            }
            _lastHeld = nowHeld;
        }

        static KeyValuePair<KeyValuePair<int, int>, float> Held(int device, int objectId, float value)
        {
            return new KeyValuePair<KeyValuePair<int, int>, float>(new KeyValuePair<int, int>(device, objectId), value);
        }
    }
}

namespace GarageGames.Torque.Platform
{
    public class XGamePadDevice
    {
        public enum GamePadObjects
        {
            A,
            Y,
            Start,
            DPadUp,
            DPadDown,
            DPadLeft,
            DPadRight,
            LeftThumbX,
            LeftThumbY,
            Up = DPadUp,
            Down = DPadDown
        }
    }
}

namespace GarageGames.Torque.Input
{
    public enum GamePadInput
    {
        A = XGamePadDevice.GamePadObjects.A,
        Start = XGamePadDevice.GamePadObjects.Start,
        Up = XGamePadDevice.GamePadObjects.DPadUp,
        Down = XGamePadDevice.GamePadObjects.DPadDown,
        Left = XGamePadDevice.GamePadObjects.DPadLeft,
        Right = XGamePadDevice.GamePadObjects.DPadRight,
        LeftThumbX = XGamePadDevice.GamePadObjects.LeftThumbX,
        LeftThumbY = XGamePadDevice.GamePadObjects.LeftThumbY
    }
}

namespace GarageGames.Torque.SFX
{
    public class SFXDevice
    {
        public AudioCategory GetCategory(string name)
        {
            // The name is ignored in this stub: each call gives a default AudioCategory, not the
            // named category of a loaded XACT audio engine as in XNA.
            return new AudioCategory();
        }
    }
}

namespace GarageGames.Torque.XNA
{
    /// <summary>
    /// The engine: each frame it passes input to the input maps, then ticks the process list.
    /// </summary>
    public class TorqueEngineComponent
    {
        readonly Game _game;

        internal TorqueEngineComponent(Game game)
        {
            _game = game;
            Instance = this;
            SFXDevice = new SFXDevice();
        }

        public static TorqueEngineComponent Instance { get; private set; }

        public SFXDevice SFXDevice { get; private set; }

        /// <summary>
        /// The engine reads scene files' types from registered assemblies; the stand-in's scenes
        /// come from SceneLoader.SceneReader as objects, so there is nothing to look up.
        /// </summary>
        public void RegisterAssembly(Assembly assembly) { }

        public void Exit()
        {
            _game.Exit();
        }

        internal void Update(float elapsed)
        {
            InputManager.Instance.Process();
            ProcessList.Instance.Tick(elapsed);
        }
    }
}

namespace GarageGames.Torque.GameUtil
{
    /// <summary>
    /// The Torque X game: makes the engine component on Initialize, ticks it on Update and draws
    /// the GUI canvas on Draw. A new game starts the engine's state anew.
    /// </summary>
    public class TorqueGame : Game
    {
        protected TorqueEngineComponent _engineComponent;
        protected SceneLoader _sceneLoader;

        public TorqueGame()
        {
            ProcessList.Instance = new ProcessList();
            InputManager.Instance = new InputManager();
            TorqueObjectDatabase.Instance = new TorqueObjectDatabase();
            GUICanvas.Instance = new GUICanvas();
            SoundManager.Instance = new SoundManager();
            FSM.Instance = new FSM();
            CheckpointManager.Instance = new CheckpointManager();
            SceneLoader.SceneReader = null;
        }

        public SceneLoader SceneLoader
        {
            get { return _sceneLoader; }
        }

        public TorqueEngineComponent Engine
        {
            get { return _engineComponent; }
        }

        protected virtual void SetupEngineComponent()
        {
            _engineComponent = new TorqueEngineComponent(this);
        }

        protected override void Initialize()
        {
            SetupEngineComponent();
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            _engineComponent.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GUICanvas.Instance.Render();
            base.Draw(gameTime);
        }
    }

    /// <summary>
    /// Plays cues from registered sound groups; nothing is heard.
    /// </summary>
    public class SoundManager
    {
        internal readonly List<string> Groups = new List<string>();
        internal readonly List<Cue> Played = new List<Cue>();

        public static SoundManager Instance { get; internal set; }

        public void RegisterSoundGroup(string name, string waveBank, string soundBank)
        {
            // The wave bank and sound bank arguments are ignored and no bank is loaded in this
            // stub, unlike the engine's sound manager, which loads the group's banks.
            Groups.Add(name);
        }

        public Cue PlaySound(string group, string cueName)
        {
            Cue cue = new Cue(cueName);
            Played.Add(cue);
            return cue;
        }
    }

    /// <summary>
    /// Records the state each object is set to.
    /// </summary>
    public class FSM
    {
        internal readonly Dictionary<object, string> States = new Dictionary<object, string>();

        public static FSM Instance { get; internal set; }

        public void SetState(object obj, string state)
        {
            States[obj] = state;
        }
    }

    public class Inventory
    {
        public TorqueObject Owner { get; set; }
    }
}
