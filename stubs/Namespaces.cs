// Stand-in namespaces of Torque X that the game's files name in using directives but take
// nothing from.
namespace GarageGames.Torque.Audio { }
namespace GarageGames.Torque.Core.Xml { }
namespace GarageGames.Torque.GFX { }
namespace GarageGames.Torque.PlatFramework.Input { }
namespace GarageGames.Torque.PlatFramework.Inventory { }
namespace GarageGames.Torque.RenderUtil { }
namespace GarageGames.Torque.SceneGraph { }
namespace GarageGames.Torque.Serialization { }
namespace GarageGames.Torque.Sound { }
namespace GarageGames.Torque.T2D.Scripting { }
