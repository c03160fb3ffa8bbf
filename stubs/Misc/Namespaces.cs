// Stand-in for plug-in namespaces that the game imports but takes nothing from: declared empty so the usings resolve.
namespace OrbCreationExtensions { }
namespace INIParser { }
namespace RewiredConsts { }
namespace Malee { }
namespace Wenzil.Console { }
namespace UnityStandardAssets.ImageEffects { }
namespace DevionGames.UIWidgets { }
namespace UnityEngine.Analytics { }
namespace UnityEngine.Serialization { }
namespace Mk2.Gui { }
namespace UI.KeyboardOnScreen { }
namespace UI.Extensions { }
