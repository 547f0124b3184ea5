using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// A speaker's page ("speaker_item" extra, the speaker as JSON): photo, name, position and
	/// company in the collapsing header, then SpeakerDetailRecyclerViewAdapter's rows: contacts,
	/// biography and the speaker's sessions with their reminders. The adapter's empty row reads
	/// the public toolbar and collpasLayout.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SpeakerDetailActivity : BaseActivity
	{
		public Toolbar toolbar;
		public CollapsingToolbarLayout collpasLayout;

		RecyclerView speakerRecyclerView;
		SpeakerDetailRecyclerViewAdapter speakerAdapter;
		ImageView imgSpeakerPhoto;
		RelativeLayout lytSpeakerEmptyImage;
		TextView txtSpeakerEmptyImage, txtSpeakerName, txtSpeakerPosition, txtSpeakerCompany;
		Speaker objSpeaker;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.speaker_detail);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				collpasLayout = FindViewById<CollapsingToolbarLayout> (Resource.Id.collpasLayout);
				collpasLayout.SetBackgroundColor (Utils.TopNavBackgroundColor);

				imgSpeakerPhoto = FindViewById<ImageView> (Resource.Id.imgSpeakerPhoto);
				lytSpeakerEmptyImage = FindViewById<RelativeLayout> (Resource.Id.lytSpeakerEmptyImage);
				txtSpeakerEmptyImage = FindViewById<TextView> (Resource.Id.txtSpeakerEmptyImage);
				txtSpeakerEmptyImage.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSpeakerEmptyImage.SetTextColor (Utils.TopNavBackgroundColor);
				txtSpeakerName = FindViewById<TextView> (Resource.Id.txtSpeakerName);
				txtSpeakerName.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtSpeakerName.SetTextColor (Utils.TopNavBarForegroundColor);
				txtSpeakerPosition = FindViewById<TextView> (Resource.Id.txtSpeakerPosition);
				txtSpeakerPosition.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSpeakerPosition.SetTextColor (Utils.TopNavBarForegroundColor);
				txtSpeakerCompany = FindViewById<TextView> (Resource.Id.txtSpeakerCompany);
				txtSpeakerCompany.SetTypeface (FontFactory.GetGothamBook (this), TypefaceStyle.Normal);
				txtSpeakerCompany.SetTextColor (Utils.TopNavBarForegroundColor);

				speakerRecyclerView = FindViewById<RecyclerView> (Resource.Id.speakerDetailRecyclerView);
				speakerRecyclerView.SetLayoutManager (new LinearLayoutManager (this));

				objSpeaker = JsonConvert.DeserializeObject<Speaker> (Intent.GetStringExtra ("speaker_item"));

				SetUpActionBar ();
				BindHeader ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		/// <summary>
		/// The rows are built on every resume, so a reminder set or removed on a session's screen
		/// shows on return.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();
			BindData ();
		}

		void BindHeader ()
		{
			try {
				txtSpeakerName.Text = string.Format ("{0} {1}", objSpeaker.LocaleFirstName, objSpeaker.LocaleLastName);
				txtSpeakerPosition.Text = objSpeaker.LocalePosition;
				txtSpeakerCompany.Text = objSpeaker.LocaleCompany;

				// Without a photo the first letter of the first name stands in, as in the list.
				if (!string.IsNullOrEmpty (objSpeaker.Photo)) {
					imgSpeakerPhoto.Visibility = ViewStates.Visible;
					lytSpeakerEmptyImage.Visibility = ViewStates.Gone;
					Utils.SetRemoteImage (imgSpeakerPhoto, objSpeaker.Photo, true, true, ContextCompat.GetDrawable (this, Resource.Drawable.user_icon_circle), Utils.ThumbnailSize.Medium);
				} else {
					imgSpeakerPhoto.Visibility = ViewStates.Gone;
					lytSpeakerEmptyImage.Visibility = ViewStates.Visible;
					if (!string.IsNullOrEmpty (objSpeaker.LocaleFirstName))
						txtSpeakerEmptyImage.Text = objSpeaker.LocaleFirstName.Substring (0, 1);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindHeader", ex);
			}
		}

		/// <summary>
		/// The speaker's sessions are the stored sessions whose speaker ids include this speaker,
		/// sorted by day and start time, since the adapter puts a date header wherever the day
		/// changes from the row before.
		/// </summary>
		void BindData ()
		{
			try {
				List<SessionItem> lstSession = SQLClient<Session>.Instance.GetAll ()
					.Where (x => x.SpeakerIds != null && x.lstSpeakerId.Contains (objSpeaker.Id))
					.OrderBy (x => x.SessionDate).ThenBy (x => x.StartTime)
					.Select (x => new SessionItem { session = x }).ToList ();

				speakerAdapter = new SpeakerDetailRecyclerViewAdapter (this, lstSession, objSpeaker);
				speakerRecyclerView.SetAdapter (speakerAdapter);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = string.Format ("{0} {1}", objSpeaker.LocaleFirstName, objSpeaker.LocaleLastName);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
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
