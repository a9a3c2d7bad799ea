// Stands in for the UnityEngine.UI library: src/ only names the namespace in `using` lines.
namespace UnityEngine.UI { class Marker { } }
