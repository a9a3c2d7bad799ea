// Stands in for the MiniJSON, SimpleJSON, uLink and P31RestKit libraries: src/ only names their namespaces in `using`
// lines, so each holds one empty marker type.
namespace MiniJSON { class Marker { } }
namespace SimpleJSON { class Marker { } }
namespace uLink { class Marker { } }
namespace P31RestKit { class Marker { } }
