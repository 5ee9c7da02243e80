// Stand-ins for namespaces the scripts import but use nothing from.
namespace TMPro { }
namespace TK.PropertyDrawer { }
namespace UnityEngine.Networking { }
