/*
 * Feeds the navigation drawer's list with one row per event feature and marks the row chosen last.
 * MainActivity hands in the feature list and calls setSelection, which stores the position and
 * redraws. GetView then paints that row with the translucent top-bar colour and every other row
 * transparent. Rows reuse their views through a holder kept in the view's Tag, so lookups and font
 * setup happen only once per inflated row.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Rows of the drawer: one per event feature, each with its icon glyph (the feature's CSSCode
	/// in the icon font) and its name. The row last chosen is highlighted.
	/// </summary>
	public class LeftNavAdapter : BaseAdapter<EventFeature>
	{
		MainActivity activity;
		/// <summary>
		/// The caller's list itself, not a copy, so changes to it appear after the next redraw.
		/// </summary>
		List<EventFeature> _listFeatures;
		/// <summary>
		/// Position of the highlighted row; -1 while none is chosen.
		/// </summary>
		int selectedPosition = -1;

		public LeftNavAdapter (MainActivity activity, List<EventFeature> listFeatures)
		{
			this.activity = activity;
			_listFeatures = listFeatures;
		}

		public override int Count {
			get { return _listFeatures.Count; }
		}

		public override EventFeature this [int index] {
			get { return _listFeatures == null ? null : _listFeatures [index]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		/// <summary>
		/// For example, setSelection(2) highlights the third row and clears the old highlight,
		/// because every visible row is redrawn; passing -1 clears all highlights.
		/// </summary>
		public void setSelection (int position)
		{
			selectedPosition = position;
			NotifyDataSetChanged ();
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			try {
				EventFeature item = _listFeatures [position];
				LeftNavHolder holder = null;
				if (view != null)
					holder = view.Tag as LeftNavHolder;
				// A recycled view without a LeftNavHolder tag is not reused; a new row is inflated
				// instead.
				if (holder == null) {
					holder = new LeftNavHolder ();
					view = LayoutInflater.From (activity).Inflate (Resource.Layout.listrow_left_nav, null);
					holder.lytNavRow = view.FindViewById<LinearLayout> (Resource.Id.lytNavRow);
					holder.txtNavIcon = view.FindViewById<TextView> (Resource.Id.txtNavIcon);
					holder.txtNavTitle = view.FindViewById<TextView> (Resource.Id.txtNavTitle);
					holder.txtNavIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					holder.txtNavTitle.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					view.Tag = holder;
				}

				// The stored CSSCode goes through Utility.DecodeEncodedNonAsciiCharacters before
				// the icon font draws it.
				holder.txtNavIcon.Text = Utility.DecodeEncodedNonAsciiCharacters (item.CSSCode);
				holder.txtNavTitle.Text = item.LocaleName;
				holder.txtNavIcon.SetTextColor (Utils.TopNavBarForegroundColor);
				holder.txtNavTitle.SetTextColor (Utils.TopNavBarForegroundColor);
				// The background is set on every bind, because a recycled view may still carry the
				// highlight from another position.
				if (position == selectedPosition) {
					holder.lytNavRow.SetBackgroundColor (Utils.TopNavBackgroundColorAlpha);
				} else {
					holder.lytNavRow.SetBackgroundColor (Color.Transparent);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			return view;
		}

		private class LeftNavHolder : Java.Lang.Object
		{
			public LinearLayout lytNavRow { get; set; }
			public TextView txtNavIcon { get; set; }
			public TextView txtNavTitle { get; set; }
		}
	}
}
