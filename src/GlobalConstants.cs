using Android.Graphics;
using Square.Picasso;
using Newtonsoft.Json;

namespace CalvaZo
{
    /// <summary>
    /// Tells a list load whether to append a page, replace the list on refresh, or load the first
    /// page.
    /// </summary>
    public enum APIGetType
    {
        LoadMore,
        PullToRefresh,
        FirstTime
    }

    /// <summary>
    /// Order in which a list is asked of the server.
    /// </summary>
    public enum OrderType
    {
        Asc,
        Desc
    }

    /// <summary>
    /// Each value is the thumbnail's pixel size, such as 160 for Medium, and may be used directly
    /// as a number.
    /// </summary>
    public enum ThumbnailSize
    {
        XSmall = 54,
        Small = 80,
        Medium = 160,
        XMedium = 320,
        Large = 420,
        XLarge = 1600
    }
}
