// Stand-ins for two third-party plug-ins: the scripts import these namespaces and use nothing from them.
namespace DarkTonic { }
namespace MobileNative { }
