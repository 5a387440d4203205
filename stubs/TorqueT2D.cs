// Stand-in for Torque X's 2D scene objects (GarageGames.Torque.T2D): position, object types,
// components, sprites, the scene graph and its camera. Collision, physics and mounting are plain
// state; nothing is simulated or drawn.
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;

namespace GarageGames.Torque.T2D
{
    public class T2DCollisionInfo { }

    public class T2DAnimationData { }

    public class T2DCollisionComponent
    {
        public TorqueObjectType CollidesWith { get; set; }
    }

    public class T2DPhysicsComponent
    {
        public float VelocityY { get; set; }
    }

    public class T2DSceneGraph
    {
        public T2DSceneCamera Camera { get; set; }
    }

    public class T2DSceneObject : TorqueObject
    {
        public T2DSceneObject()
        {
            Collision = new T2DCollisionComponent();
            Physics = new T2DPhysicsComponent();
        }

        public Vector2 Position { get; set; }
        public T2DSceneGraph SceneGraph { get; set; }
        public T2DCollisionComponent Collision { get; private set; }
        public T2DPhysicsComponent Physics { get; private set; }

        /// <summary>
        /// Sets only the position and ignores rotation, whereas Torque X also sets the object's
        /// rotation.
        /// </summary>
        public void WarpToPosition(Vector2 position, float rotation)
        {
            Position = position;
        }
    }

    public class T2DAnimatedSprite : T2DSceneObject { }

    public class T2DStaticSprite : T2DSceneObject
    {
        public Materials.RenderMaterial Material { get; set; }
    }

    public class T2DSceneCamera : T2DSceneObject
    {
        internal T2DSceneObject MountedTo { get; private set; }

        public bool IsMounted
        {
            get { return MountedTo != null; }
        }

        public bool UseMountForce { get; set; }
        public float MountForce { get; set; }
        public bool UseCameraWorldLimits { get; set; }
        public Vector2 CameraWorldLimitMin { get; set; }
        public Vector2 CameraWorldLimitMax { get; set; }

        /// <summary>
        /// Only records the target; the other arguments are ignored and nothing follows the mount,
        /// unlike Torque X.
        /// </summary>
        public void Mount(T2DSceneObject sceneObject, string linkPoint, Vector2 offset, float rotation, bool snapToMount)
        {
            MountedTo = sceneObject;
        }

        public void Dismount()
        {
            MountedTo = null;
        }
    }
}

namespace GarageGames.Torque.Materials
{
    public class RenderMaterial { }
}
