// Stand-in markers: the namespaces of Android and its component libraries that the app's models import.
namespace Android.App { internal class NamespaceMarker { } }
namespace Android.Content { internal class NamespaceMarker { } }
namespace Android.Content.Res { internal class NamespaceMarker { } }
namespace Android.Graphics { internal class NamespaceMarker { } }
namespace Android.OS { public class Message { } }
namespace Android.Runtime { internal class NamespaceMarker { } }
namespace Android.Support.V7.App { internal class NamespaceMarker { } }
namespace Android.Telephony { internal class NamespaceMarker { } }
namespace Android.Util { internal class NamespaceMarker { } }
namespace Android.Views { internal class NamespaceMarker { } }
namespace Android.Widget { internal class NamespaceMarker { } }
namespace Com.Refractored.Components.Stickylistheaders { internal class NamespaceMarker { } }
namespace Java.Lang { internal class NamespaceMarker { } }
namespace Java.Util { internal class NamespaceMarker { } }
namespace Square.Picasso { internal class NamespaceMarker { } }
namespace System.Json { internal class NamespaceMarker { } }
namespace Xamarin { internal class NamespaceMarker { } }
