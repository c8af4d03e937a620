// Stand-in for Xamarin.CommunityToolkit, which cannot be had here: the app names three of its
// namespaces in using lines and uses none of their types, so each holds one empty marker.
namespace Xamarin.CommunityToolkit.ObjectModel { internal static class Namespace { } }
namespace Xamarin.CommunityToolkit.Effects { internal static class Namespace { } }
namespace Xamarin.CommunityToolkit.Behaviors { internal static class Namespace { } }
