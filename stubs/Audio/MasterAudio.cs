// Stands in for DarkTonic's Master Audio: src/ only names its namespace in a `using` line.
namespace DarkTonic.MasterAudio { class Marker { } }
