// Stands in for Google Mobile Ads (GoogleMobileAds.Api): src/ only names the namespace in a `using` line.
namespace GoogleMobileAds.Api { class Marker { } }
