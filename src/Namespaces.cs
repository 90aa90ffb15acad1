// Several scripts (AppConfig, UISign, UICumulativeRecharge, UIActivitySign) use the window framework's names
// without importing TinyFrameWork: the project imports it everywhere.
global using TinyFrameWork;

// Namespaces that scripts import but from which they use nothing.
namespace Global { }
namespace AssetBundles { }
namespace SD { }
namespace Common { }
namespace Game { }
namespace API { }
namespace Message.Protocol { }
namespace APP.OL { }
namespace UI.ScrollablePanel { }
