/*
 * Decides whether a golden egg may be collected. Only a PlayerDragonActorComponent touching an
 * owner of the collectible object type is considered. If the player holds the required pickup, the
 * actor is frozen, made unable to die and the level is marked complete. Otherwise the player is
 * killed by the egg and the pickup is refused.
 */
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.T2D;
using GarageGames.Torque.Core;

namespace DalteFen
{
    [TorqueXmlSchemaType]
    class GoldenEggCollectibleComponent : CollectibleComponent
    {
        protected override bool _confirmPickup(T2DSceneObject ourObject, T2DSceneObject theirObject, ActorComponent actor)
        {
            if (actor is PlayerDragonActorComponent)
            {

                PlayerDragonActorComponent pda = (PlayerDragonActorComponent)actor;
                if (ourObject.TestObjectType(PlatformerData.CollectibleObjectType))
                {
                    if (pda.HasRequiredPickup)
                    {
                        // Releasing control and stopping both axes freezes the player in place
                        // once the egg is taken.
                        if (actor.IsPossessed)
                        {
                            actor.Unpossess();
                            actor.HorizontalStop();
                            actor.VerticalStop();
                        }
                        // Death is turned off so nothing can kill the player after the level is
                        // completed.
                        actor.AllowRespawn = true;
                        actor.CanDie = false;
                        Game.Instance.LevelCompleted();
                        
                        return true;
                    }
                    else
                    {
                        // The egg's owner object is passed as the killer. Returning false leaves
                        // the egg in place.
                        pda.Kill(base.Owner as T2DSceneObject);
                        return false;
                    }
                }
                return false;
            }
            return false;
        }
    }
}
