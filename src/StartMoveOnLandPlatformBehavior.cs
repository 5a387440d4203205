/*
 * Platform behavior that starts the platform's move component when a player-type actor lands on
 * it.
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
    [TorqueXmlSchemaType(), TorqueXmlSchemaDependency(Type = typeof(PlatformMoveComponent))]
    class StartMoveOnLandPlatformBehavior : PlatformBehavior
    {
        public override void ActorLanded(ActorComponent actor)
        {
            base.ActorLanded(actor);
            // Other actors leave the platform as it is.
            if (!actor.Actor.TestObjectType(PlatformerData.PlayerObjectType))
                return;
            PlatformMoveComponent move = this._platform.Components.FindComponent<PlatformMoveComponent>();
            // A platform without a PlatformMoveComponent is left as it is.
            if (move == null)
                return;
            // Checking IsRunning keeps a landing on an already moving platform from calling Start
            // again.
            if (!move.IsRunning)
                move.Start();
        }
    }
}
