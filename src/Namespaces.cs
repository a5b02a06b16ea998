// Namespaces that files of src import with `using` but that hold nothing the game uses.
namespace Carbuncle.DebugTools { }
namespace CruisingKng.Game { }
namespace Cymemex.NET { }
namespace Cymemex.Server.Request { }
namespace H { }
namespace H.Define { }
namespace ServerDataDefine { }
namespace TelbeNex { }
namespace _Core { }
namespace ex2D.Detail { }
namespace ex2D.UiTween { }
