/*
 * Binds a list of likers to rows of the participant row layout, showing name, position, company
 * and either a photo or a one-letter placeholder. Views are looked up and styled once per inflated
 * row and cached in a holder stored in the row's Tag. Each GetView call then rewrites every text
 * and visibility, so a recycled row keeps nothing from the person it showed before. LikersActivity
 * creates the adapter with the list it loaded and indexes that same list on click.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;

namespace CalvaZo.Android
{
	/// <summary>
	/// Rows of the people who liked a post, in the participant row layout (whose views are named
	/// for likers).
	/// </summary>
	public class LikersListAdapter : BaseAdapter<By>
	{
		/// <summary>
		/// The list passed in, not a copy; row positions are its indices.
		/// </summary>
		List<By> _listLikers;
		Activity context;

		public LikersListAdapter (List<By> listLikers, Activity _context)
		{
			_listLikers = listLikers;
			context = _context;
		}

		public override int Count {
			get { return _listLikers.Count; }
		}

		public override By this [int index] {
			get { return _listLikers == null ? null : _listLikers [index]; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			try {
				By liker = _listLikers [position];
				LikerHolder holder = null;
				if (view != null)
					holder = view.Tag as LikerHolder;
				// A recycled view without a LikerHolder tag is replaced by a newly inflated row.
				if (holder == null) {
					holder = new LikerHolder ();
					view = LayoutInflater.From (context).Inflate (Resource.Layout.layout_participant_list_item, null);
					holder.likerDp = view.FindViewById<ImageView> (Resource.Id.likerProfilePic);
					holder.likerName = view.FindViewById<TextView> (Resource.Id.likerName);
					holder.likerName.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);
					holder.likerPosition = view.FindViewById<TextView> (Resource.Id.likerPosition);
					holder.likerPosition.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);
					holder.likerLocation = view.FindViewById<TextView> (Resource.Id.likerLocation);
					holder.likerLocation.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);
					holder.rltEmptyImage = view.FindViewById<RelativeLayout> (Resource.Id.participantEmptyImage);
					holder.txtEmptyImage = view.FindViewById<TextView> (Resource.Id.txtEmptyImage);
					holder.txtEmptyImage.SetTypeface (FontFactory.GetGothamLight (context), TypefaceStyle.Normal);
					holder.txtEmptyImage.SetTextColor (Utils.TopNavBackgroundColor);
					// Following is done from the profile, so the row's follow icon stays hidden.
					view.FindViewById<ImageView> (Resource.Id.imgViewAdd).Visibility = ViewStates.Gone;
					view.Tag = holder;
				}

				// First and last name are joined by one space. For example, "Ana" with an empty
				// last name gives "Ana " with a trailing space.
				holder.likerName.Text = string.Format ("{0} {1}", liker.LocaleFirstName, liker.LocaleLastName);
				// Either the photo or the letter placeholder is shown, never both, so each branch
				// sets both visibilities.
				if (!string.IsNullOrEmpty (liker.ImagePath)) {
					holder.rltEmptyImage.Visibility = ViewStates.Gone;
					holder.likerDp.Visibility = ViewStates.Visible;
					Utils.SetRemoteImage (holder.likerDp, liker.ImagePath, true, true, ContextCompat.GetDrawable (context, Resource.Drawable.defaultProfileImage));
				} else {
					holder.likerDp.Visibility = ViewStates.Gone;
					holder.rltEmptyImage.Visibility = ViewStates.Visible;
					// SrcIn tints the placeholder's background shape with the top-bar colour.
					holder.rltEmptyImage.Background.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcIn);
					// For example, a first name "Ravi" shows "R", and an empty first name leaves
					// the placeholder blank.
					holder.txtEmptyImage.Text = string.IsNullOrEmpty (liker.LocaleFirstName) ? string.Empty : liker.LocaleFirstName.Substring (0, 1);
				}
				// Position and company each collapse when empty, so a row may show only the name.
				if (!string.IsNullOrEmpty (liker.LocalePosition)) {
					holder.likerPosition.Text = liker.LocalePosition;
					holder.likerPosition.Visibility = ViewStates.Visible;
				} else {
					holder.likerPosition.Visibility = ViewStates.Gone;
				}
				if (!string.IsNullOrEmpty (liker.LocaleCompany)) {
					// The company is written into the view named likerLocation.
					holder.likerLocation.Text = liker.LocaleCompany;
					holder.likerLocation.Visibility = ViewStates.Visible;
				} else {
					holder.likerLocation.Visibility = ViewStates.Gone;
				}

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "GetView", ex);
			}
			// On an exception the view is still returned, possibly half bound.
			return view;
		}

		private class LikerHolder : Java.Lang.Object
		{
			public ImageView likerDp { get; set; }
			public TextView likerName { get; set; }
			public TextView likerPosition { get; set; }
			public TextView likerLocation { get; set; }
			public RelativeLayout rltEmptyImage { get; set; }
			public TextView txtEmptyImage { get; set; }
		}
	}
}
