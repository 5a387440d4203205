using System;
using System.Linq;
using Microsoft.Xna.Framework;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Core;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.Util;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.GFX;
using GarageGames.Torque.RenderUtil;
using GarageGames.Torque.PlatFramework;
using Microsoft.Xna.Framework.Audio;

namespace DalteFen
{
    /// <summary>
    /// Player-controlled dragon actor. Lives are read from Game.Instance when constructed and
    /// written back on unregister, so the count carries across a re-created player.
    /// </summary>
    [TorqueXmlSchemaType]
    class PlayerDragonActorComponent : DragonActorComponent
    {
        public Inventory Inventory
        {
            get
            {
                return _inventory;
            }
        }

        public PlayerDragonActorComponent()
        {
            // When we construct our dragon-player component, we are starting a new life.
            // However, we need to check the Game instance to see where to start our life
            // counter from (only enough to display for now).
            _lives = Game.Instance.LastLifeCount;
        }

        #region ...ActorComponent method overrides
        /// <summary>
        /// Runs every update. It mounts the camera once and copies the lives count to the HUD only
        /// when the two differ.
        /// </summary>
        protected override void _preUpdate(float elapsed)
        {
            base._preUpdate(elapsed);

            // Set up the camera after everything else is setup; so that the
            // camera mounting is recognized and new position set.
            if (!_hasMountedCamera)
            {
                _mountCamera();
            }

            // Update our Heads Up Display so that it is aware of the current lives total
            if (GUI_HUD.Instance.LivesCount != _lives)
            {
                GUI_HUD.Instance.LivesCount = _lives;
            }
        }

        protected override void _updateAnimation(float elapsed)
        {
            base._updateAnimation(elapsed);

        }

        /// <summary>
        /// The camera is dismounted before base._die so that it stays where the player died rather
        /// than following the corpse.
        /// </summary>
        protected override void _die(float damage, T2DSceneObject sourceObject)
        {
            _dismountCamera();
            // If we are dying, switch to being a 'player corpse' (corpses are not hurt by enemies)
            _actor.SetObjectType(PlatformerData.PlayerObjectType, false);
            base._die(damage, sourceObject);

            // Now that our life count is lower, we need to update the count show on the HUD
            GUI_HUD.Instance.LivesCount = _lives;
            // The cue is stored in _deathSound. Deaths is counted only while
            // GamerClass.Instance.CompletedBonus is false.
            _deathSound = Game.Instance.SoundMan.PlaySound("general", "Ixbebex_Death");
            if (GamerClass.Instance.CompletedBonus == false)
                Game.Instance.Deaths += 1;
        }

        /// <summary>
        /// Knockback runs only while alive. A hit on a dead player would otherwise launch the
        /// corpse.
        /// </summary>
        protected override void _tookDamage(float damage, T2DSceneObject sourceObject)
        {
            if (_alive)
            {
                // Knock the player back from damage source (this is a 2d platformer mind you)
                Vector2 warpDir = _actor.Position - sourceObject.Position;
                // If the player and source share a position, warpDir is zero and Normalize yields
                // NaN components, which would spread into _inheritedVelocity.
                warpDir.Normalize();
                // Add in some vertical force so that the player is elevated off the ground a bit on impact
                _actor.Physics.VelocityY = -60f;
                // Zero out the movement speed so the player can not quickly overcome the inherited velocity
                _moveSpeed = Vector2.Zero;
                // Thrown away from the source along X; the lift is VelocityY's. For example,
                // warpDir.X = -1 gives (-65, 0).
                _inheritedVelocity = new Vector2(warpDir.X * 65f, 0f);
                // Mark as in-air since we will not be on the ground
                _onGround = false;
            }
        }

        /// <summary>
        /// If _allowRespawn is false, this returns early, so the checkpoint is not loaded and the
        /// camera stays dismounted.
        /// </summary>
        protected override void _respawn()
        {
            // Reset the player checkpoint before calling base respawn.
            // This is because the base component respawn sends out messages for things that
            // need to be reset. We want to ensure our Checkpoint director has reset us before then.
            if (!this._allowRespawn)
            {
                return;
            }
            CheckpointManager.Instance.LoadCheckPoint();

            // Let the base version of respawn do its thing
            base._respawn();

            // Remount the player with the camera to re-position player camera after respawning
            _mountCamera();
        }

        protected override void _respawnAnimFinished()
        {
            base._respawnAnimFinished();

            // reset ourselves as a Player structure (we stop being a corpse)
            _actor.SetObjectType(PlatformerData.PlayerObjectType, true);
        }
        #endregion

        /// <summary>
        /// Also runs from _PostRegister and _respawn. Any existing mount is dropped first so the
        /// player becomes the only mount target.
        /// </summary>
        protected virtual void _mountCamera()
        {
            // Make sure we are the object controlling the camera
            T2DSceneCamera playerCamera = SceneObject.SceneGraph.Camera as T2DSceneCamera;
            if (playerCamera != null)
            {
                // If the camera is already mounted to something, dismount it before
                // mounting it to something else (the player)
                if (playerCamera.IsMounted)
                {
                    playerCamera.Dismount();
                }

                // Setup the camera mounting; to smoothly adjust the camera
                playerCamera.Position = _actor.Position + new Vector2(0, -1f);
                // The camera's position is set to the mount offset before mounting, so the mount
                // force starts with no gap and no visible lurch.
                playerCamera.Mount(_actor, string.Empty, new Vector2(0, -1.0f), 0.0f, true);

                // Use the tether force as a smoothing feature
                playerCamera.UseMountForce = true;
                playerCamera.MountForce = 15f;

                // Setup camera world limits.
                playerCamera.UseCameraWorldLimits = false;
                // These limits have no effect while UseCameraWorldLimits is false.
                playerCamera.CameraWorldLimitMin = new Vector2(-1000, -1000);
                playerCamera.CameraWorldLimitMax = new Vector2(1000, 1000);

                // This is set only when a T2DSceneCamera exists. Otherwise _preUpdate keeps
                // retrying every tick.
                _hasMountedCamera = true;
            }
        }

        /// <summary>
        /// Unlike _mountCamera, there is no null check here. This assumes the scene camera is a
        /// T2DSceneCamera.
        /// </summary>
        protected virtual void _dismountCamera()
        {
            // Make sure we are the object controlling the camera
            T2DSceneCamera playerCamera = SceneObject.SceneGraph.Camera as T2DSceneCamera;
            playerCamera.Dismount();
            // Warping to the current position with zero time stops any remaining mount-force
            // motion.
            playerCamera.WarpToPosition(playerCamera.Position, 0.0f);
        }

        #region ...CoreComponent method overrides
        /// <summary>
        /// If base registration fails, this returns false before any player setup, so no controller
        /// or HUD update happens.
        /// </summary>
        protected override bool _OnRegister(TorqueObject owner)
        {
            // Let the parent register
            if (!base._OnRegister(owner))
            {
                return false;
            }

            // Use our actor as owner of our inventory
            _inventory.Owner = owner;

            // Set our object type as a player
            _actor.SetObjectType(PlatformerData.PlayerObjectType, true);

            // Collides with enemies and triggers
            _actor.Collision.CollidesWith += PlatformerData.EnemyObjectType + PlatformerData.PlayerTriggerObjectType;

            // Create the controller that will be moving our dragon
            PlayerController playerController = new PlayerController();
            // The new controller is not stored here. It stays reachable only through what
            // PossessMover keeps.
            playerController.PossessMover(this);

            // Distribute armor
            _armorModifier = 0;

            // Show the current lives total on the HUD
            GUI_HUD.Instance.LivesCount = _lives;

            return true;
        }

        protected override void _PostRegister()
        {
            base._PostRegister();

            _mountCamera();

            // This runs after the camera is mounted in _PostRegister, so Game sees a fully set-up
            // player.
            Game.Instance.addPlayer(this);
        }

        /// <summary>
        /// The lives total is saved so that the next PlayerDragonActorComponent constructor starts
        /// from it.
        /// </summary>
        protected override void _OnUnregister()
        {
            base._OnUnregister();

            // Store our temporary lives total (so that we can respawn with it)
            Game.Instance.LastLifeCount = _lives;
        }
        #endregion

        #region ...Private/protected members

        protected Inventory _inventory = new Inventory();

        /// <summary>
        /// Whether we have mounted the camera after registering
        /// </summary>
        private bool _hasMountedCamera = false;
        private Cue _deathSound;
        #endregion
    }
}
