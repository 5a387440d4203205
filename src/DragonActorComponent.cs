using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.PlatFramework;

namespace DalteFen
{
    /// <summary>
    /// The surfaces a dragon can stand on, as the material platform behaviours tell it.
    /// </summary>
    public enum SurfaceMaterial
    {
        None,
        Dirt,
        Grass,
        Wood
    }

    /// <summary>
    /// Dragon actor: keeps the required-pickup and level-completed flags and the surface it
    /// stands on. A death that leaves no lives ends the game.
    /// </summary>
    [TorqueXmlSchemaType]
    class DragonActorComponent : ActorComponent
    {
        public bool HasRequiredPickup { get; set; }

        public bool LevelCompleted { get; set; }

        public SurfaceMaterial Surface { get; private set; }

        public void OnDirtMaterial()
        {
            Surface = SurfaceMaterial.Dirt;
        }

        public void OnGrassMaterial()
        {
            Surface = SurfaceMaterial.Grass;
        }

        public void OnWoodMaterial()
        {
            Surface = SurfaceMaterial.Wood;
        }

        protected override void _die(float damage, T2DSceneObject sourceObject)
        {
            base._die(damage, sourceObject);

            if (_lives <= 0)
            {
                Game.Instance.GameOver();
            }
        }
    }
}
