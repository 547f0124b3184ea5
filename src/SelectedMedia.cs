/*
 * Names the two kinds of media that can be selected: photos or videos.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using Android.Graphics;

namespace CalvaZo
{
	public enum SelectedMedia
	{
		Photos,
		Videos

	}
}
