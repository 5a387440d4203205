/*
 * Pressure button platform that opens a linked door. In _OnRegister it finds the sprite named
 * "Door" plus ID, takes that sprite's solid platform component and registers for ticks. The first
 * landing warps the door 10000 units along Y. After that, landings and departures only toggle a
 * flag that ProcessTick reads each tick to give the button the pressed or released sprite
 * material.
 */
using System;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Input;
using GarageGames.Torque.PlatFramework;

namespace DalteFen
{
    internal class PushButton {
        public PushButton() {}
    }

    [TorqueXmlSchemaType(), TorqueXmlSchemaDependency(Type = typeof(OneWayPlatformComponent))]
    class PushButtonPlatformBehavior : PlatformBehavior, ITickObject
    {
        T2DStaticSprite _triggeredAnimation;
        T2DStaticSprite _offAnimation;
        SolidPlatformComponent _LinkPlatform;
        /// <summary>
        /// Latches after the first landing, so the door is moved only once per button.
        /// </summary>
        bool _triggered = false;
        /// <summary>
        /// True while an actor is on the button; drives the material chosen in ProcessTick.
        /// </summary>
        bool _animationTriggered = false;
        int _ID = 0;

        public T2DStaticSprite TriggeredState
        {
            get { return _triggeredAnimation; }
            set { _triggeredAnimation = value; }
        }

        public T2DStaticSprite OffState
        {
            get { return _offAnimation; }
            set { _offAnimation = value; }
        }

        public SolidPlatformComponent LinkPlatform
        {
            get { return _LinkPlatform; }
            set { _LinkPlatform = value; }
        }

        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public override void ActorLanded(ActorComponent actor)
        {
            base.ActorLanded(actor);
            if (!_triggered)
            {
                // X is kept and Y drops by 10000, so a door at (200, 300) warps to (200, -9700).
                _LinkPlatform.SceneObject.WarpToPosition(new Vector2(_LinkPlatform.SceneObject.Position.X, _LinkPlatform.SceneObject.Position.Y - 10000), 0);
                _triggered = true;
            }
            // Set outside the latch, so the pressed look returns on every landing, even after the
            // door has moved.
            _animationTriggered = true;
        }

        public override void ActorLeft(ActorComponent actor)
        {
            base.ActorLeft(actor);
            // Any actor leaving clears the flag, even if another actor is still standing on the
            // button.
            _animationTriggered = false;
        }

        protected override bool _OnRegister(TorqueObject owner)
        {
            if (!base._OnRegister(owner))
                return false;

            // The name is built from ID, so ID 3 looks up "Door3"; ID must already be set when the
            // component registers.
            _LinkPlatform = TorqueObjectDatabase.Instance.FindObject<T2DStaticSprite>("Door" + _ID.ToString()).Components.FindComponent<SolidPlatformComponent>();

            // Without this callback ProcessTick never runs and the button's look never changes.
            ProcessList.Instance.AddTickCallback(owner, this);

            return true;
        }

        #region ITickObject Members

        public virtual void ProcessTick(Move move, float elapsed)
        {
            T2DStaticSprite data = Owner as T2DStaticSprite;

            // The button's look is set by copying the material from one of the two state sprites
            // onto the owner.
            if (_animationTriggered)
                data.Material = _triggeredAnimation.Material;
            else
                data.Material = _offAnimation.Material;
        }

        public virtual void InterpolateTick(float k)
        {

        }
        #endregion

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            PushButtonPlatformBehavior myClone = obj as PushButtonPlatformBehavior;
            myClone._triggeredAnimation = _triggeredAnimation;
            myClone._offAnimation = _offAnimation;
            // _LinkPlatform is not copied; each clone finds its own door from the copied ID in
            // _OnRegister.
            myClone._ID = _ID;
        }
    }
}
