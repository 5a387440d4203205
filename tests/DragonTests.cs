/*
 * Tests the dragon player in a running level: movement from keyboard and pad, its input map, cash
 * and required pickups, the golden egg, deaths, respawn, game over, knockback from hits, and
 * platform behaviours. Each test starts a fresh level with Driver.StartLevel from a SaveGameData.
 * Some tests pass a callback that adds extra objects to the scene. The tests then drive play with
 * Press and Frames. They check the actor's state, the singletons reached through Instance
 * (GamerClass, SoundManager, CheckpointManager, GUI_HUD, InputManager, TorqueObjectDatabase) and
 * the text lines in Driver.Lines.
 */
using System.Linq;
using System.Reflection;
using GarageGames.Torque.Core;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Materials;
using GarageGames.Torque.PlatFramework;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Xunit;

namespace DalteFen.Tests
{
    public class DragonTests
    {
        /// <summary>
        /// Reads ActorComponent's private _inheritedVelocity through reflection. If that field is
        /// renamed or removed, GetField returns null and GetValue then throws
        /// NullReferenceException, so the knockback test fails.
        /// </summary>
        static Vector2 InheritedVelocity(ActorComponent actor)
        {
            return (Vector2)typeof(ActorComponent).GetField("_inheritedVelocity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(actor);
        }

        /// <summary>
        /// A plain ActorComponent on a new scene object stands for an actor other than the dragon.
        /// The pickup and platform tests use it to check that only the player's actor counts.
        /// </summary>
        static ActorComponent AddEnemy(Scene scene)
        {
            ActorComponent enemy = new ActorComponent();
            scene.Add(new T2DSceneObject(), enemy);
            return enemy;
        }

        [Fact]
        public void KeysAndPadMoveStopAndJumpTheDragon()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            T2DSceneObject dragon = Driver.LastScene.Dragon;
            Vector2 at = dragon.Position;

            // Each position check follows a Press with no Frames call, so each press is expected
            // to have moved the dragon already.
            game.Press("Left");
            Assert.True(dragon.Position.X < at.X);
            // After the Left step, the two pad presses together must carry the dragon right of
            // where it started.
            game.Press("Pad.LeftThumbstickRight");
            game.Press("Pad.DPadRight");
            Assert.True(dragon.Position.X > at.X);
            at = dragon.Position;
            // Up lowers Y and Down raises it, so a smaller Y is higher on screen. A negative
            // VelocityY after Space is therefore an upward jump.
            game.Press("Up");
            Assert.True(dragon.Position.Y < at.Y);
            game.Press("Pad.DPadDown");
            game.Press("Down");
            Assert.True(dragon.Position.Y > at.Y);
            at = dragon.Position;
            // Five frames with no input must leave the position exactly equal, so nothing drifts
            // once the keys are released.
            game.Frames(5);
            Assert.Equal(at, dragon.Position);

            game.Press("Space");
            Assert.True(dragon.Physics.VelocityY < 0);
            // Down held together with Pad.A is expected to give a positive, downward VelocityY,
            // the opposite sign to the plain jump.
            game.Press("Down", "Pad.A");
            Assert.True(dragon.Physics.VelocityY > 0);
        }

        [Fact]
        public void APlayerActorPushesItsControllersInputMapOnRegisterAndPopsItOnUnregister()
        {
            PlayerActorComponent actor = new PlayerActorComponent();
            T2DSceneObject actorObject = new T2DSceneObject();
            Game game = Driver.StartLevel(new SaveGameData(), 0, scene => scene.Add(actorObject, actor));

            // The actor's map must be the last in InputManager.Maps, which is where a push puts
            // it.
            Assert.Same(actor.thisInputMap, InputManager.Instance.Maps.Last());
            float x = actorObject.Position.X;
            game.Press("Right");
            Assert.True(actorObject.Position.X > x);

            // Unregistering the scene object from the database is what must remove the map again.
            TorqueObjectDatabase.Instance.Unregister(actorObject);

            Assert.DoesNotContain(actor.thisInputMap, InputManager.Instance.Maps);
        }

        [Fact]
        public void CashGoesToTheLevelsCashAndTheHud()
        {
            // Worked numbers: with Cash 100 saved, the pickup adds 40 to TempCash. GamerCash stays
            // 100 until the level ends, and the HUD shows the sum, 140.
            Game game = Driver.StartLevel(new SaveGameData { Cash = 100 }, 0);
            Scene scene = Driver.LastScene;

            scene.Enter(scene.Cash);
            // One frame is run so the HUD text is drawn before Driver.Lines is read.
            game.Frames(1);

            Assert.Equal(40, GamerClass.Instance.TempCash);
            Assert.Equal(100, GamerClass.Instance.GamerCash);
            Assert.Contains("text: 140", Driver.Lines);
            Assert.DoesNotContain(scene.Cash, TorqueObjectDatabase.Instance.Objects);
        }

        [Fact]
        public void PickupsAreRefusedToOtherActorsAndOnceNoLongerCollectible()
        {
            ActorComponent enemy = null;
            Driver.StartLevel(new SaveGameData(), 0, scene => enemy = AddEnemy(scene));
            Scene level = Driver.LastScene;

            // The second argument is the actor that enters. Calls without it act as the dragon, as
            // the later Enter calls show.
            level.Enter(level.Cash, enemy.Actor);
            level.Enter(level.Required, enemy.Actor);
            level.Enter(level.Egg, enemy.Actor);

            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.Contains(level.Cash, TorqueObjectDatabase.Instance.Objects);
            Assert.False(level.Player.HasRequiredPickup);
            // The egg neither kills the other actor nor does anything else to it.
            Assert.True(enemy.Alive);

            // Once the Collectible type is cleared, the dragon entering the cash or the required
            // pickup has no effect either.
            level.Cash.SetObjectType(PlatformerData.CollectibleObjectType, false);
            level.Required.SetObjectType(PlatformerData.CollectibleObjectType, false);
            level.Enter(level.Cash);
            level.Enter(level.Required);

            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.False(level.Player.HasRequiredPickup);
        }

        [Fact]
        public void TheGoldenEggWithTheRequiredPickupCompletesTheLevel()
        {
            Game game = Driver.StartLevel(new SaveGameData { Cash = 100 }, 0);
            Scene scene = Driver.LastScene;
            scene.Enter(scene.Cash);
            game.Press("Right");

            scene.Enter(scene.Required);
            Assert.True(scene.Player.HasRequiredPickup);
            Assert.DoesNotContain(scene.Required, TorqueObjectDatabase.Instance.Objects);
            scene.Enter(scene.Egg);

            // At level end the dragon is no longer possessed and can no longer die. The 40 in
            // TempCash is moved into GamerCash (100 + 40 = 140) and TempCash goes back to 0.
            Assert.False(scene.Player.IsPossessed);
            Assert.False(scene.Player.CanDie);
            Assert.True(scene.Player.LevelCompleted);
            Assert.Equal(140, GamerClass.Instance.GamerCash);
            Assert.Equal(0, GamerClass.Instance.TempCash);
            Assert.Equal("Ixbebex_Victory", SoundManager.Instance.Played.Last().Name);
            Assert.True(game.Music.IsPaused);
            Vector2 at = scene.Dragon.Position;
            // After completion, Right no longer moves the dragon and Kill leaves it alive.
            game.Press("Right");
            Assert.Equal(at, scene.Dragon.Position);
            scene.Player.Kill(null);
            Assert.True(scene.Player.Alive);
        }

        [Fact]
        public void TheGoldenEggWithoutTheRequiredPickupKillsTheDragonAndStays()
        {
            Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;

            scene.Enter(scene.Egg);

            // Without the required pickup the egg costs a life. It also stays in the database,
            // still collectible, so it can be taken later.
            Assert.False(scene.Player.Alive);
            Assert.Equal(4, scene.Player.Lives);
            Assert.Contains(scene.Egg, TorqueObjectDatabase.Instance.Objects);
            Assert.True(scene.Egg.TestObjectType(PlatformerData.CollectibleObjectType));
        }

        [Fact]
        public void ADeathTakesALifeCountsItAndRespawnsAtTheCheckpoint()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;
            // The dragon, camera and checkpoint are put at three different points, so each check
            // shows where everything ended up.
            scene.Dragon.Position = new Vector2(300, 40);
            scene.Camera.Position = new Vector2(290, 30);
            CheckpointManager.Instance.CheckPointPosition = new Vector2(10, 20);

            scene.Player.Kill(null);

            // Just after Kill, before any frame: a life is gone, the HUD shows the same count, the
            // death sound played and one death is counted. The camera is dismounted and left at
            // (290, 30), and the dragon has lost its player object type.
            Assert.Equal(4, scene.Player.Lives);
            Assert.Equal(4, GUI_HUD.Instance.LivesCount);
            Assert.Equal("Ixbebex_Death", SoundManager.Instance.Played.Last().Name);
            Assert.Equal(1, game.Deaths);
            Assert.False(scene.Camera.IsMounted);
            Assert.Equal(new Vector2(290, 30), scene.Camera.Position);
            Assert.False(scene.Dragon.TestObjectType(PlatformerData.PlayerObjectType));

            // Two frames later the dragon is back at the checkpoint (10, 20) with its player type,
            // and the camera is mounted on it again.
            game.Frames(2);

            Assert.True(scene.Player.Alive);
            Assert.Equal(new Vector2(10, 20), scene.Dragon.Position);
            Assert.True(scene.Dragon.TestObjectType(PlatformerData.PlayerObjectType));
            Assert.Same(scene.Dragon, scene.Camera.MountedTo);
            Assert.False(game.GameIsOver);
        }

        [Fact]
        public void TheLastLifeEndsTheGameAndRespawnMustBeAllowed()
        {
            Game game = Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;
            // With respawn disallowed, the dragon stays dead after five frames, yet the game is
            // not over. Only the loss of the last life ends it.
            scene.Player.AllowRespawn = false;
            scene.Player.Kill(null);
            game.Frames(5);
            Assert.False(scene.Player.Alive);
            Assert.False(game.GameIsOver);

            // A second StartLevel gives a new game and scene, so the first one's state does not
            // carry over.
            game = Driver.StartLevel(new SaveGameData(), 0);
            scene = Driver.LastScene;
            scene.Player.Lives = 1;
            scene.Player.Kill(null);
            game.Frames(5);
            Assert.False(scene.Player.Alive);
            Assert.True(game.GameIsOver);
        }

        [Fact]
        public void NoDeathIsCountedAfterTheBonus()
        {
            // totalDeaths 9 with the bonus completed: after a kill, Deaths must still read 9 even
            // though a life is taken (Lives 4).
            Game game = Driver.StartLevel(new SaveGameData { completedBonus = true, Level = 3, totalDeaths = 9 }, 0);

            Driver.LastScene.Player.Kill(null);

            Assert.Equal(9, game.Deaths);
            Assert.Equal(4, Driver.LastScene.Player.Lives);
        }

        [Fact]
        public void AHitWhileAliveThrowsTheDragonUpAndAwayFromTheSource()
        {
            Driver.StartLevel(new SaveGameData(), 0);
            Scene scene = Driver.LastScene;
            scene.Dragon.Position = new Vector2(100, 0);

            // Worked example: with the dragon at x 100 and the source at 90, the source is on the
            // left. The dragon gets VelocityY -60 (upward) and an inherited velocity of (65, 0),
            // to the right.
            scene.Player.TakeDamage(10, new T2DSceneObject { Position = new Vector2(90, 0) });

            Assert.Equal(-60f, scene.Dragon.Physics.VelocityY);
            Assert.Equal(new Vector2(65, 0), InheritedVelocity(scene.Player));
            Assert.True(scene.Player.Alive);

            // With the source at 120, on the right, the push flips to (-65, 0).
            scene.Player.TakeDamage(10, new T2DSceneObject { Position = new Vector2(120, 0) });
            Assert.Equal(new Vector2(-65, 0), InheritedVelocity(scene.Player));

            scene.Player.Kill(null);
            scene.Dragon.Physics.VelocityY = 0;
            // Once the dragon is dead a hit changes nothing. VelocityY stays at the 0 set above,
            // and the inherited velocity keeps the (-65, 0) from the last hit.
            scene.Player.TakeDamage(10, new T2DSceneObject { Position = new Vector2(90, 0) });
            Assert.Equal(0f, scene.Dragon.Physics.VelocityY);
            Assert.Equal(new Vector2(-65, 0), InheritedVelocity(scene.Player));
        }

        [Fact]
        public void MaterialPlatformsTellADragonWhatItStandsOn()
        {
            DirtMaterialPlatformBehavior dirt = new DirtMaterialPlatformBehavior();
            GrassMaterialPlatformBehavior grass = new GrassMaterialPlatformBehavior();
            WoodMaterialPlatformBehavior wood = new WoodMaterialPlatformBehavior();
            ActorComponent enemy = null;
            Driver.StartLevel(new SaveGameData(), 0, scene =>
            {
                scene.Add(new T2DStaticSprite(), dirt);
                scene.Add(new T2DStaticSprite(), grass);
                scene.Add(new T2DStaticSprite(), wood);
                enemy = AddEnemy(scene);
            });
            PlayerDragonActorComponent dragon = Driver.LastScene.Player;

            // Each material behaviour sets the dragon's Surface when it lands. The last assertion
            // checks that another actor landing on dirt leaves the dragon's Surface at Wood.
            dirt.ActorLanded(dragon);
            Assert.Equal(SurfaceMaterial.Dirt, dragon.Surface);
            grass.ActorLanded(dragon);
            Assert.Equal(SurfaceMaterial.Grass, dragon.Surface);
            wood.ActorLanded(dragon);
            Assert.Equal(SurfaceMaterial.Wood, dragon.Surface);
            dirt.ActorLanded(enemy);
            Assert.Equal(SurfaceMaterial.Wood, dragon.Surface);
        }

        [Fact]
        public void APushButtonOpensItsDoorOnceAndLooksTriggeredWhileStoodOn()
        {
            // The door's name, Door3, and the button's ID, 3, are the pair this test expects to be
            // linked.
            T2DStaticSprite door = new T2DStaticSprite { Name = "Door3", Position = new Vector2(5, 50) };
            T2DStaticSprite button = new T2DStaticSprite();
            RenderMaterial on = new RenderMaterial();
            RenderMaterial off = new RenderMaterial();
            PushButtonPlatformBehavior push = new PushButtonPlatformBehavior
            {
                ID = 3,
                TriggeredState = new T2DStaticSprite { Material = on },
                OffState = new T2DStaticSprite { Material = off }
            };
            Game game = Driver.StartLevel(new SaveGameData(), 0, scene =>
            {
                scene.Add(door, new SolidPlatformComponent());
                scene.Add(button, push);
            });
            PlayerDragonActorComponent dragon = Driver.LastScene.Player;
            // One frame before any landing, the button must already show the OffState sprite's
            // material.
            game.Frames(1);
            Assert.Same(off, button.Material);

            push.ActorLanded(dragon);
            game.Frames(1);

            // The door moves from (5, 50) to (5, -9950): Y drops by 10000 and X is kept.
            Assert.Equal(new Vector2(5, -9950), door.Position);
            Assert.Same(on, button.Material);

            push.ActorLeft(dragon);
            game.Frames(1);
            Assert.Same(off, button.Material);

            push.ActorLanded(dragon);
            // A second landing must not move the door again; it would otherwise be at -19950.
            Assert.Equal(new Vector2(5, -9950), door.Position);
        }

        [Fact]
        public void APlatformStartsItsMoveWhenThePlayerLandsOnceOnly()
        {
            PlatformMoveComponent move = new PlatformMoveComponent();
            StartMoveOnLandPlatformBehavior behavior = new StartMoveOnLandPlatformBehavior();
            ActorComponent enemy = null;
            Driver.StartLevel(new SaveGameData(), 0, scene =>
            {
                scene.Add(new T2DStaticSprite(), move, behavior);
                enemy = AddEnemy(scene);
            });

            // A landing by a non-player actor must not start the move. Of the player's two
            // landings only the first counts, so Starts stays 1.
            behavior.ActorLanded(enemy);
            Assert.False(move.IsRunning);

            behavior.ActorLanded(Driver.LastScene.Player);
            Assert.True(move.IsRunning);
            behavior.ActorLanded(Driver.LastScene.Player);
            Assert.Equal(1, move.Starts);
        }
    }
}
