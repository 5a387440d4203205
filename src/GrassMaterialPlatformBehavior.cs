/*
 * Platform behavior that, after the base landing handling, tells a dragon actor landing here that
 * it stands on grass.
 */
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Input;
using GarageGames.Torque.PlatFramework;

namespace DalteFen
{
    [TorqueXmlSchemaType()]
    class GrassMaterialPlatformBehavior : PlatformBehavior
    {

        public override void ActorLanded(ActorComponent actor)
        {
            base.ActorLanded(actor);

            // Non-dragon actors cast to null and get only the base handling.
            DragonActorComponent player = actor as DragonActorComponent;
            if(player != null)
                player.OnGrassMaterial();

        }
    }
}
