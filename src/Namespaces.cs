// Namespaces that files import but that hold no type of their own (the network ones are declared
// in BCR/Network/Namespaces.cs).
namespace BCE.Character { }
namespace BCR.ClientData { }
namespace BCR.Define { }
namespace BCR.ParamMaster.ParamMasterData { }
namespace BCRCommon { }
namespace BCR_Parameter { }
namespace BCR_TPS { }
namespace OBMEREX.Asset { }
namespace OBMEREX.Character { }
namespace OBMEREX.DebugLog { }
namespace OBMEREX.Util { }
namespace OBMEREX.Utils { }
