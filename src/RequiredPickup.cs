/*
 * A collectible component that confirms a pickup only when the collecting actor is a
 * PlayerDragonActorComponent and this object has the platformer collectible object type. When it
 * confirms, it sets that player's HasRequiredPickup flag and returns true; every other case
 * returns false.
 */
using System.Xml.Serialization;
using GarageGames.Torque.Core;
using GarageGames.Torque.MathUtil;
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.T2D;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;

namespace DalteFen
{
    [TorqueXmlSchemaType]
    class RequiredPickup : CollectibleComponent
    {
        protected override bool _confirmPickup(T2DSceneObject ourObject, T2DSceneObject theirObject, ActorComponent actor)
        {
            if ((actor is PlayerDragonActorComponent) && ourObject.TestObjectType(PlatformerData.CollectibleObjectType))
            {
                PlayerDragonActorComponent player = (PlayerDragonActorComponent)actor;
                player.HasRequiredPickup = true;
                
                return true;
            }
            else
                return false;
        }
    }
}
