/*
 * Shows the notes stored on the device for the current event, with the most recently edited note
 * first. OnCreate styles the empty view and the toolbar once. Init does the loading; it runs on
 * every resume and, being public, can be run again from outside while the screen is open. Each run
 * builds a new adapter or switches to the empty view, and nothing is fetched from the network.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// The user's session notes for the current event, newest edit first, or an empty view when
	/// there are none. A tap edits a note, a long press deletes it (both in NotesListAdapter, which
	/// calls Init again after a delete).
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class NotesActivity : BaseActivity
	{
		Toolbar toolbar;
		ListView notesListView;
		/// <summary>
		/// A snapshot taken by the last Init; it is rebuilt, not updated, each time.
		/// </summary>
		List<Note> _lstNote;
		LinearLayout lyt_EmptyView;
		TextView txt_EmptyView;
		ImageView imgEmptyView;
		NotesListAdapter notesAdapter;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.notes_list);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				notesListView = FindViewById<ListView> (Resource.Id.notesListView);
				lyt_EmptyView = FindViewById<LinearLayout> (Resource.Id.lytNotesEmpty);
				imgEmptyView = FindViewById<ImageView> (Resource.Id.imgNotesEmpty);
				txt_EmptyView = FindViewById<TextView> (Resource.Id.txtNotesEmpty);

				txt_EmptyView.Text = Resources.GetString (Resource.String.empty_notes_list_data);
				txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txt_EmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				Utils.SetLocalImage (this, Resource.Drawable.icon_empty_note, imgEmptyView);
				// SrcAtop tints the empty-state icon with the top-bar colour.
				imgEmptyView.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);

				SetUpActionBar ();
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", e);
			}
		}

		/// <summary>
		/// Runs on every resume, so a note written or changed in AddNotesActivity shows on return.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();
			Init ();
		}

		public void Init ()
		{
			try {
				// All notes are read and then filtered in memory by Utility.EventId. For example,
				// notes of the current event edited at 9:00 and 10:30 list the 10:30 note first,
				// and notes of other events never appear.
				_lstNote = SQLClient<Note>.Instance.GetAll ().Where (x => x.EventId == Utility.EventId).OrderByDescending (x => x.LastEditedTime).ToList ();
				if (_lstNote.Count > 0) {
					notesListView.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					// A new adapter over the fresh list replaces the old one, so deleted or edited
					// notes cannot linger.
					notesAdapter = new NotesListAdapter (this, _lstNote);
					notesListView.Adapter = notesAdapter;
				} else {
					// An event with no notes shows only the empty icon and message.
					notesListView.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "Init", e);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.notes_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.icon_back);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", e);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// Every menu item is treated as the up arrow.
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			// Back and the up arrow both finish the screen, followed by the exit animation.
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
