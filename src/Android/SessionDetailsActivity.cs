/*
 * Shows one session from the local database together with the user's bookmark and note for it.
 * OnCreate loads the session by its id extra, shows the title, time and location, checks the
 * bookmark box if a Bookmark row exists, and fills the note from AddNotesActivity.FindNote. Later
 * changes to the box insert or delete Bookmark rows. The save button hands the note to
 * AddNotesActivity.SaveNote and closes the screen when that reports success. Handlers are attached
 * only between OnResume and OnPause.
 */
using System;
using System.Linq;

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
	/// The session's edit action ("SessionId" extra from ScheduleDetailsActivity): the user's own
	/// details of one session, kept on the phone. The bookmark box adds or removes the session on
	/// the bookmarks list, and the note box writes the session's note (the same note
	/// AddNotesActivity edits from the notes list).
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SessionDetailsActivity : BaseActivity
	{
		Toolbar toolbar;
		TextView txtSessionTitle, txtSessionTime, txtSessionLocation;
		CheckBox chkBookmark;
		EditText edtSessionNote;
		Button btnSaveSessionNote;
		string sessionId;
		/// <summary>
		/// The session row, or null when the id has no local row; the bookmark handler copies its
		/// title and times.
		/// </summary>
		Session session;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.session_details);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				txtSessionTitle = FindViewById<TextView> (Resource.Id.txtSessionDetailsTitle);
				txtSessionTitle.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtSessionTime = FindViewById<TextView> (Resource.Id.txtSessionDetailsTime);
				txtSessionTime.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSessionLocation = FindViewById<TextView> (Resource.Id.txtSessionDetailsLocation);
				txtSessionLocation.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				chkBookmark = FindViewById<CheckBox> (Resource.Id.chkSessionBookmark);
				chkBookmark.SetTypeface (FontFactory.GetGothamBook (this), TypefaceStyle.Normal);
				edtSessionNote = FindViewById<EditText> (Resource.Id.edtSessionNote);
				edtSessionNote.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				btnSaveSessionNote = FindViewById<Button> (Resource.Id.btnSaveSessionNote);
				btnSaveSessionNote.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);

				SetUpActionBar ();

				// This one id is the key for the session, the bookmark and the note.
				sessionId = Intent.GetStringExtra ("SessionId");
				session = SQLClient<Session>.Instance.GetById (sessionId);
				// With no local row, the title, time and location keep the layout's own text.
				if (session != null) {
					txtSessionTitle.Text = session.LocaleTitle;
					// The times are the session date plus the start and end offsets, as on the
					// schedule, for example "Monday, 05 June 09:30 AM - 10:30 AM".
					txtSessionTime.Text = string.Format ("{0:dddd, dd MMMM} {1:hh:mm tt} - {2:hh:mm tt}", session.SessionDate,
						session.SessionDate.AddTicks (session.StartTime.Ticks), session.SessionDate.AddTicks (session.EndTime.Ticks));
					if (!string.IsNullOrEmpty (session.Location)) {
						txtSessionLocation.Text = session.Location;
						txtSessionLocation.Visibility = ViewStates.Visible;
					} else {
						txtSessionLocation.Visibility = ViewStates.Gone;
					}
					// The box is checked when a row for the current event and this session exists.
					chkBookmark.Checked = FindBookmark () != null;
				} else {
					// A bookmark copies the session's title and times, so without the session
					// there is nothing to bookmark.
					chkBookmark.Visibility = ViewStates.Gone;
				}

				// The note is looked up by id even when the session row is missing, so an existing
				// note can still be shown and saved.
				Note note = AddNotesActivity.FindNote (sessionId);
				if (note != null)
					edtSessionNote.Text = note.Description;
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Subscribed after OnCreate has set the box, so restoring the state adds no bookmark.
			chkBookmark.CheckedChange += chkBookmark_CheckedChange;
			btnSaveSessionNote.Click += btnSaveSessionNote_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			chkBookmark.CheckedChange -= chkBookmark_CheckedChange;
			btnSaveSessionNote.Click -= btnSaveSessionNote_Click;
		}

		/// <summary>
		/// Scans every stored bookmark for the current event and this session and takes the first
		/// match. If duplicates exist, one uncheck removes only one of them.
		/// </summary>
		Bookmark FindBookmark ()
		{
			return SQLClient<Bookmark>.Instance.GetAll ().FirstOrDefault (x => x.EventId == Utility.EventId && x.SessionId == sessionId);
		}

		void chkBookmark_CheckedChange (object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			try {
				Bookmark bookmark = FindBookmark ();
				// A row is written or deleted only when the box and the table disagree, so an
				// event that matches the stored state does nothing. A new row copies the session's
				// title, times and date as they are at this moment.
				if (e.IsChecked && bookmark == null) {
					bookmark = new Bookmark ();
					bookmark.EventId = Utility.EventId;
					bookmark.SessionId = sessionId;
					bookmark.SessionTitle = session.LocaleTitle;
					bookmark.StartTime = session.StartTime;
					bookmark.EndTime = session.EndTime;
					bookmark.SessionDate = session.SessionDate;
					SQLClient<Bookmark>.Instance.Insert (bookmark);
				} else if (!e.IsChecked && bookmark != null) {
					// The row is deleted by its own Id, passed as a string.
					SQLClient<Bookmark>.Instance.DeleteById (bookmark.Id.ToString ());
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "chkBookmark_CheckedChange", ex);
			}
		}

		void btnSaveSessionNote_Click (object sender, EventArgs e)
		{
			try {
				// SaveNote gets the id, the session (which may be null) and the text. The screen
				// closes only when it returns true; on false the typed text stays.
				if (AddNotesActivity.SaveNote (this, sessionId, session, edtSessionNote.Text)) {
					OnBackPressed ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "btnSaveSessionNote_Click", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.session_details_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Any selected item, the home arrow included, leaves the screen.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
