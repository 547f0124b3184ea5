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
	/// Writes or edits the user's note on one session ("SessionId" extra). A session has at most
	/// one note per event: an existing note is loaded for editing and saved over, otherwise a new
	/// one is stored. Notes are kept on the phone only (SQLite Note).
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class AddNotesActivity : BaseActivity
	{
		Toolbar toolbar;
		TextView txtNoteSession;
		EditText edtNote;
		Button btnSaveNote;
		string sessionId;
		Session session;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.add_note);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				txtNoteSession = FindViewById<TextView> (Resource.Id.txtNoteSession);
				txtNoteSession.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				edtNote = FindViewById<EditText> (Resource.Id.edtNote);
				edtNote.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				btnSaveNote = FindViewById<Button> (Resource.Id.btnSaveNote);
				btnSaveNote.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);

				sessionId = Intent.GetStringExtra ("SessionId");
				session = SQLClient<Session>.Instance.GetById (sessionId);
				Note note = FindNote (sessionId);

				// The title comes from the session, or from the note when the session is no longer
				// stored.
				if (session != null)
					txtNoteSession.Text = session.LocaleTitle;
				else if (note != null)
					txtNoteSession.Text = note.SessionTitle;
				if (note != null)
					edtNote.Text = note.Description;

				SetUpActionBar ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			btnSaveNote.Click += btnSaveNote_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			btnSaveNote.Click -= btnSaveNote_Click;
		}

		void btnSaveNote_Click (object sender, EventArgs e)
		{
			try {
				if (SaveNote (this, sessionId, session, edtNote.Text)) {
					OnBackPressed ();
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "btnSaveNote_Click", ex);
			}
		}

		/// <summary>
		/// The note of this session in the current event, or null.
		/// </summary>
		internal static Note FindNote (string sessionId)
		{
			return SQLClient<Note>.Instance.GetAll ().FirstOrDefault (x => x.EventId == Utility.EventId && x.SessionId == sessionId);
		}

		/// <summary>
		/// Stores the text as the session's note: over the existing note (SavedTime kept,
		/// LastEditedTime now) or as a new one. An empty text stores nothing and says so; false
		/// then. Shared with SessionDetailsActivity.
		/// </summary>
		internal static bool SaveNote (Activity activity, string sessionId, Session session, string text)
		{
			if (string.IsNullOrWhiteSpace (text)) {
				Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.empty_note_text));
				return false;
			}
			Note note = FindNote (sessionId);
			if (note == null) {
				note = new Note ();
				note.EventId = Utility.EventId;
				note.SessionId = sessionId;
				note.SessionTitle = session != null ? session.LocaleTitle : null;
				note.Description = text.Trim ();
				note.SavedTime = DateTime.Now;
				note.LastEditedTime = note.SavedTime;
				SQLClient<Note>.Instance.Insert (note);
			} else {
				if (session != null)
					note.SessionTitle = session.LocaleTitle;
				note.Description = text.Trim ();
				note.LastEditedTime = DateTime.Now;
				SQLClient<Note>.Instance.Update (note);
			}
			Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.note_saved));
			return true;
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.note_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.icon_back);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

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
