// Namespaces that the network files (and a few screens) import but that hold no type: declaring
// them lets those using directives compile.
namespace BCR.Main {}
namespace BCR.Menu {}
namespace BCR.MisakaNetworkRequest {}
namespace BCR.Network.Api {}
namespace BCR.Network.BASE {}
namespace BCR.Network.Data {}
namespace BCR.Network.Http {}
namespace BCR.WS {}
namespace OBMEREX.Network.TaskGroup {}
namespace OBMEREX.Network.HttpResponse {}
namespace OBMEREX.Ws {}
