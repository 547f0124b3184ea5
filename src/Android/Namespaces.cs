// Namespaces the screens import that hold nothing of their own: each marker lets its using compile.
namespace CalvaZo.Android.Models { internal class NamespaceMarker { } }
namespace CalvaZo.Android.Dapper { internal class NamespaceMarker { } }
namespace CalvaZo.Android.Interface { internal class NamespaceMarker { } }
namespace CalvaZo.Android.Utilities { internal class NamespaceMarker { } }
namespace CalvaZo.Android.Library { internal class NamespaceMarker { } }
namespace CalvaZo.Android.Apapter { internal class NamespaceMarker { } }
namespace CalvaZo.Core { internal class NamespaceMarker { } }
namespace CalvaZo.Lib.Service { internal class NamespaceMarker { } }
namespace CalvaZo.Droid.Core.DataObjects { internal class NamespaceMarker { } }
namespace CalvaZo.Droid.DataModels { internal class NamespaceMarker { } }
namespace CalvaZo.Droid.Service { internal class NamespaceMarker { } }
