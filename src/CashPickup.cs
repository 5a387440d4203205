/*
 * Collectible that pays out cashValue only when the player dragon picks it up and this object
 * still carries the collectible object type; any other actor is refused. Cloning a template copies
 * cashValue so every copy pays the same amount.
 */
using System;
using Microsoft.Xna.Framework;
using GarageGames.Torque.Core;
using GarageGames.Torque.T2D;
using GarageGames.Torque.PlatFramework;

namespace DalteFen
{
    [TorqueXmlSchemaType()]
    class CashPickup : CollectibleComponent
    {
        public int cashValue;

        protected override void _onEnter(T2DSceneObject ourObject, T2DSceneObject theirObject, T2DCollisionInfo info)
        {
            base._onEnter(ourObject, theirObject, info);
        }

        protected override bool _confirmPickup(T2DSceneObject ourObject, T2DSceneObject theirObject, ActorComponent actor)
        {

            if (actor is PlayerDragonActorComponent)
            {
                if (ourObject.TestObjectType(PlatformerData.CollectibleObjectType))
                {
                    // The amount is added to GamerClass.Instance.TempCash, the running total
                    // shared by all pickups, so three pickups worth 5 raise it by 15.
                    GamerClass.Instance.TempCash += cashValue; // Increase cash amount
                    return true;
                }
            }

            return false;
        }

        public override void CopyTo(TorqueComponent obj)
        {
            base.CopyTo(obj);
            CashPickup component = obj as CashPickup;
            component.cashValue = cashValue;
        }
    }
}
