// Stand-in for the mobile ads plugin: only its namespaces, which AdmobNetwork imports.
namespace GoogleMobileAds { }
namespace GoogleMobileAds.Api { }
