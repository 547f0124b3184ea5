/*
 * Holds the loading-indicator row of a RecyclerView list; the constructor only looks up its
 * lyt_loader layout, with no other set-up or error handling.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Util;

using Android.Support.V4.View;
using Android.Text;
using Android.Graphics;
using PushSharp.Client;

using Newtonsoft.Json;
using Android.Content.PM;

namespace CalvaZo.Android
{
	internal class LoaderHolder : RecyclerView.ViewHolder
	{
		public LinearLayout lyt_loader { get; set; }
		public LoaderHolder (View v) : base (v)
		{
			this.lyt_loader = v.FindViewById<LinearLayout> (Resource.Id.lyt_loader);
		}
	}
}
