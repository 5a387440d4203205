// Stand-in for the Torque X platformer framework (GarageGames.Torque.PlatFramework): actors and
// their controllers, collectibles, platform behaviours and components, checkpoints and the
// framework's object types. Movement is a position change each tick in the requested direction;
// there is no other physics. The engine raises pickups through CollectibleComponent.OnEnter,
// landings through PlatformBehavior.ActorLanded and ActorLeft, and hits through TakeDamage.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;

namespace GarageGames.Torque.PlatFramework
{
    public static class PlatformerData
    {
        public static readonly TorqueObjectType PlayerObjectType = new TorqueObjectType { Bits = 1 };
        public static readonly TorqueObjectType EnemyObjectType = new TorqueObjectType { Bits = 2 };
        public static readonly TorqueObjectType PlayerTriggerObjectType = new TorqueObjectType { Bits = 4 };
        public static readonly TorqueObjectType CollectibleObjectType = new TorqueObjectType { Bits = 8 };
    }

    /// <summary>
    /// The respawn point: the scene's checkpoints set CheckPointPosition, LoadCheckPoint makes it
    /// the point the next respawn puts an actor on.
    /// </summary>
    public class CheckpointManager
    {
        public static CheckpointManager Instance { get; internal set; }

        public Vector2 CheckPointPosition { get; set; }
        internal Vector2 RespawnPosition { get; private set; }

        public void LoadCheckPoint()
        {
            RespawnPosition = CheckPointPosition;
        }
    }

    /// <summary>
    /// Moves the actors it possesses.
    /// </summary>
    public class ActorController : TorqueObject
    {
        internal readonly List<ActorComponent> Actors = new List<ActorComponent>();

        public void PossessMover(ActorComponent actor)
        {
            actor.Unpossess();
            actor.Controller = this;
            Actors.Add(actor);
        }

        protected void _moveLeft() { foreach (ActorComponent actor in Actors) actor.Direction.X = -1; }
        protected void _moveRight() { foreach (ActorComponent actor in Actors) actor.Direction.X = 1; }
        protected void _moveUp() { foreach (ActorComponent actor in Actors) actor.Direction.Y = -1; }
        protected void _moveDown() { foreach (ActorComponent actor in Actors) actor.Direction.Y = 1; }
        protected void _horizontalStop() { foreach (ActorComponent actor in Actors) actor.HorizontalStop(); }
        protected void _verticalStop() { foreach (ActorComponent actor in Actors) actor.VerticalStop(); }
        protected void _jump() { foreach (ActorComponent actor in Actors) actor.Jump(-ActorComponent.JumpSpeed); }
        protected void _jumpDown() { foreach (ActorComponent actor in Actors) actor.Jump(ActorComponent.JumpSpeed); }
    }

    /// <summary>
    /// An actor: lives, alive or dead, possessed by a controller. Each tick it moves in the
    /// requested direction. A death takes a life; on the next tick, with lives left, it respawns.
    /// </summary>
    public class ActorComponent : TorqueComponent, ITickObject
    {
        internal const float MoveSpeed = 40f;
        internal const float JumpSpeed = 60f;

        protected T2DSceneObject _actor;
        protected int _lives = 3;
        protected bool _alive = true;
        protected bool _allowRespawn = true;
        protected bool _onGround = true;
        protected float _armorModifier;
        protected Vector2 _moveSpeed;
        protected Vector2 _inheritedVelocity;
        float _health = 100f;

        internal Vector2 Direction;
        internal ActorController Controller;
        bool _respawnPending;

        public ActorComponent()
        {
            CanDie = true;
            AnimationManager = new object();
        }

        public T2DSceneObject Actor { get { return _actor; } }
        public T2DSceneObject SceneObject { get { return _actor; } }
        public int Lives { get { return _lives; } set { _lives = value; } }
        public bool Alive { get { return _alive; } }
        public bool AllowRespawn { get { return _allowRespawn; } set { _allowRespawn = value; } }
        public bool CanDie { get; set; }
        public bool IsPossessed { get { return Controller != null; } }
        public T2DAnimationData IdleAnim { get; set; }
        public T2DAnimationData ActionAnim { get; set; }
        public object AnimationManager { get; private set; }

        public void Possess(ActorController controller)
        {
            controller.PossessMover(this);
        }

        public void Unpossess()
        {
            if (Controller != null)
                Controller.Actors.Remove(this);
            Controller = null;
        }

        public void HorizontalStop()
        {
            Direction.X = 0;
        }

        public void VerticalStop()
        {
            Direction.Y = 0;
        }

        internal void Jump(float velocityY)
        {
            _onGround = false;
            _actor.Physics.VelocityY = velocityY;
        }

        /// <summary>
        /// A hit: _tookDamage, and _die once the health is gone.
        /// </summary>
        public void TakeDamage(float damage, T2DSceneObject sourceObject)
        {
            _tookDamage(damage, sourceObject);
            if (_alive && CanDie && (_health -= damage) <= 0)
                _die(damage, sourceObject);
        }

        public void Kill(T2DSceneObject sourceObject)
        {
            if (_alive && CanDie)
                _die(_health, sourceObject);
        }

        protected virtual void _tookDamage(float damage, T2DSceneObject sourceObject) { }

        protected virtual void _die(float damage, T2DSceneObject sourceObject)
        {
            _alive = false;
            _lives--;
            _respawnPending = true;
        }

        /// <summary>
        /// Puts the actor back on the loaded checkpoint, alive.
        /// </summary>
        protected virtual void _respawn()
        {
            _actor.WarpToPosition(CheckpointManager.Instance.RespawnPosition, 0);
            _alive = true;
            _health = 100f;
            _onGround = true;
            _respawnAnimFinished();
        }

        protected virtual void _respawnAnimFinished() { }

        protected virtual void _preUpdate(float elapsed) { }

        protected virtual void _updateAnimation(float elapsed) { }

        protected override bool _OnRegister(TorqueObject owner)
        {
            base._OnRegister(owner);
            _actor = owner as T2DSceneObject;
            ProcessList.Instance.AddTickCallback(owner, this);
            return _actor != null;
        }

        public virtual void ProcessTick(Move move, float elapsed)
        {
            _preUpdate(elapsed);
            if (_alive)
            {
                _moveSpeed = new Vector2(MoveSpeed);
                _actor.Position += new Vector2(Direction.X * _moveSpeed.X, Direction.Y * _moveSpeed.Y) * elapsed;
            }
            else if (_respawnPending && _lives > 0)
            {
                _respawnPending = false;
                _respawn();
            }
            _updateAnimation(elapsed);
        }

        public virtual void InterpolateTick(float k) { }
    }

    /// <summary>
    /// A pickup. When an actor's object enters it, it asks _confirmPickup; accepted, the pickup is
    /// removed.
    /// </summary>
    public class CollectibleComponent : TorqueComponent
    {
        protected override bool _OnRegister(TorqueObject owner)
        {
            base._OnRegister(owner);
            owner.SetObjectType(PlatformerData.CollectibleObjectType, true);
            return true;
        }

        /// <summary>
        /// The engine's trigger: an object entered this one.
        /// </summary>
        public void OnEnter(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info)
        {
            _onEnter(ourObject, theirObject, info);
        }

        protected virtual void _onEnter(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info)
        {
            ActorComponent actor = theirObject.Components.FindComponent<ActorComponent>();
            if (actor != null && _confirmPickup(ourObject, theirObject, actor))
            {
                ourObject.SetObjectType(PlatformerData.CollectibleObjectType, false);
                TorqueObjectDatabase.Instance.Unregister(ourObject);
            }
        }

        protected virtual bool _confirmPickup(T2DSceneObject ourObject, T2DSceneObject theirObject, ActorComponent actor)
        {
            return true;
        }
    }

    /// <summary>
    /// What a platform does when an actor lands on it or leaves it; _platform is its object.
    /// </summary>
    public class PlatformBehavior : TorqueComponent
    {
        protected T2DSceneObject _platform;

        protected override bool _OnRegister(TorqueObject owner)
        {
            base._OnRegister(owner);
            _platform = owner as T2DSceneObject;
            return true;
        }

        public virtual void ActorLanded(ActorComponent actor) { }

        public virtual void ActorLeft(ActorComponent actor) { }
    }

    public class SolidPlatformComponent : TorqueComponent
    {
        public T2DSceneObject SceneObject
        {
            get { return Owner as T2DSceneObject; }
        }
    }

    public class OneWayPlatformComponent : SolidPlatformComponent { }

    /// <summary>
    /// A platform's move along its path: started or not.
    /// </summary>
    public class PlatformMoveComponent : TorqueComponent
    {
        internal int Starts;

        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
            Starts++;
        }
    }
}
