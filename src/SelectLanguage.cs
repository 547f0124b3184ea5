/*
 * Lists the two languages that can be selected; English comes first, so it is the value an unset
 * field of this type holds.
 */
using System.Net.Http;
using System.Web;
using Android.Util;
using System.Json;
using com.refractored.components.stickylistheaders;
using SQLite;
using Java.Lang;
using Java.Util;
using Square.Picasso;
using Android.Content.Res;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Disposables;

namespace CalvaZo
{
    public enum SelectLanguage
    {
        English,
        Arabic        
    }
}
