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

namespace DalteFen
{
    /// <summary>
    /// General player actor. It keeps the controller's input map and pushes and pops it with
    /// registration, and it does not touch lives persistence.
    /// </summary>
    [TorqueXmlSchemaType]
    class PlayerActorComponent : ActorComponent
    {
        #region Public Members
        public InputMap thisInputMap = new InputMap();
        
        #endregion

        #region ...ActorComponent method overrides
        /// <summary>
        /// The camera is mounted lazily, retried each update until a T2DSceneCamera is available.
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
        }

        /// <summary>
        /// The camera is dismounted first so that it does not follow the corpse. The object type is
        /// then cleared so enemies ignore the corpse.
        /// </summary>
        protected override void _die(float damage, T2DSceneObject sourceObject)
        {
            _dismountCamera();
            // If we are dying, switch to being a 'player corpse' (corpses are not hurt by enemies)
            _actor.SetObjectType(PlatformerData.PlayerObjectType, false);
            base._die(damage, sourceObject);

            // Now that our life count is lower, we need to update the count show on the HUD
            GUI_HUD.Instance.LivesCount = _lives;
        }
        
        /// <summary>
        /// If respawn is disallowed, this returns before the checkpoint is loaded. The checkpoint
        /// must load before base._respawn sends its reset messages.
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

        
        #endregion

        /// <summary>
        /// Any existing camera mount is dropped before the camera is mounted on this actor.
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
                playerCamera.Mount(_actor, string.Empty, new Vector2(0, -1.0f), 0.0f, true);

                // Use the tether force as a smoothing feature
                playerCamera.UseMountForce = true;
                playerCamera.MountForce = 15f;

                // Setup camera world limits.
                playerCamera.UseCameraWorldLimits = false;
                playerCamera.CameraWorldLimitMin = new Vector2(-1000, -1000);
                playerCamera.CameraWorldLimitMax = new Vector2(1000, 1000);

                // This flag stops _preUpdate from remounting once the camera has been found.
                _hasMountedCamera = true;
            }
        }

        /// <summary>
        /// This assumes the scene camera is a T2DSceneCamera, since there is no null check.
        /// </summary>
        protected virtual void _dismountCamera()
        {
            // Make sure we are the object controlling the camera
            T2DSceneCamera playerCamera = SceneObject.SceneGraph.Camera as T2DSceneCamera;
            playerCamera.Dismount();
            playerCamera.WarpToPosition(playerCamera.Position, 0.0f);
        }

        #region ...CoreComponent method overrides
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

            // Create the controller that will be moving our entity
            PlayerController playerController = new PlayerController();
            playerController.PossessMover(this);
            // The controller's own map replaces the field's initial InputMap. That same instance
            // is pushed in _PostRegister and popped in _OnUnregister.
            thisInputMap = playerController.getInputMap();
           
            // Distribute armor
            _armorModifier = 0;

            return true;
        }

        protected override void _PostRegister()
        {
            base._PostRegister();

            _mountCamera();
            
            // The map is pushed after the base post-registration and the camera mount. It is
            // popped once in _OnUnregister, keeping the input stack balanced.
            InputManager.Instance.PushInputMap(thisInputMap);
        }

        protected override void _OnUnregister()
        {
            base._OnUnregister();

            InputManager.Instance.PopInputMap(thisInputMap);
        }
        #endregion

        #region ...Private/protected members

        protected Inventory _inventory = new Inventory();

        /// <summary>
        /// Whether we have mounted the camera after registering
        /// </summary>
        private bool _hasMountedCamera = false;
        #endregion

    }
}
