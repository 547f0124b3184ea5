/*
 * Collects a star rating and a message for one session and submits them. OnCreate reads the stored
 * session to fill in the title, the earlier stars and the earlier message, then draws the stars
 * and the character counter. OnResume attaches the click and text handlers and OnPause removes
 * them, so they only run while the screen is in front. The rating field is shared by the star
 * taps, ShowStars and the submit handler, and the loading dialog is the app-wide LoadingIndicator.
 */
using System;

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
	/// Rates one session ("SessionId" extra): stars and a message, sent with SessionService
	/// .SaveRating. The server's answer decides the end: on success the returned session is
	/// already stored by the service and the screen closes; otherwise the server's message shows
	/// and the user can try again.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SessionRatingActivity : BaseActivity
	{
		Toolbar toolbar;
		TextView txtRatingSession, txtCharacterCount;
		// The five stars, icon-font glyphs as in the session header's rating.
		TextView[] txtStars;
		/// <summary>
		/// Starts at 0, so every star is hollow. A star tap sets a whole number from 1 to 5. A
		/// stored rating may be fractional. Whatever value is here is what gets sent, so if no star
		/// is tapped and there is no earlier rating, 0 is sent.
		/// </summary>
		float rating;
		EditText edtRatingMessage;
		Button btnSubmitRating;
		string sessionId;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.session_rating);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				txtRatingSession = FindViewById<TextView> (Resource.Id.txtRatingSession);
				txtRatingSession.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtStars = new TextView[] {
					FindViewById<TextView> (Resource.Id.txtRatingStar1),
					FindViewById<TextView> (Resource.Id.txtRatingStar2),
					FindViewById<TextView> (Resource.Id.txtRatingStar3),
					FindViewById<TextView> (Resource.Id.txtRatingStar4),
					FindViewById<TextView> (Resource.Id.txtRatingStar5)
				};
				for (int i = 0; i < txtStars.Length; i++) {
					txtStars [i].SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
					txtStars [i].SetTextColor (Utils.TopNavBackgroundColor);
					// The tag is the rating the star gives.
					txtStars [i].Tag = i + 1;
				}
				edtRatingMessage = FindViewById<EditText> (Resource.Id.edtRatingMessage);
				edtRatingMessage.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtCharacterCount = FindViewById<TextView> (Resource.Id.txtRatingCharacterCount);
				txtCharacterCount.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				btnSubmitRating = FindViewById<Button> (Resource.Id.btnSubmitRating);
				btnSubmitRating.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);

				SetUpActionBar ();

				sessionId = Intent.GetStringExtra ("SessionId");
				// If no row is found, the title stays blank and the rating stays 0, but the stars
				// and the counter are still drawn below.
				Session session = SQLClient<Session>.Instance.GetById (sessionId);
				if (session != null) {
					txtRatingSession.Text = session.LocaleTitle;
					// A rating given before is shown, so sending again changes it.
					if (session.UserSession != null) {
						rating = session.UserSession.Rating;
						edtRatingMessage.Text = session.UserSession.Message;
					}
				}
				ShowStars ();
				ShowCharacterCount ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Each handler added here has a matching removal in OnPause. Without that removal,
			// every pause and resume would add another subscription, and one tap would then run
			// its handler several times.
			btnSubmitRating.Click += btnSubmitRating_Click;
			edtRatingMessage.TextChanged += edtRatingMessage_TextChanged;
			foreach (TextView star in txtStars)
				star.Click += txtStar_Click;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			btnSubmitRating.Click -= btnSubmitRating_Click;
			edtRatingMessage.TextChanged -= edtRatingMessage_TextChanged;
			foreach (TextView star in txtStars)
				star.Click -= txtStar_Click;
		}

		void txtStar_Click (object sender, EventArgs e)
		{
			// The tag holds the boxed value i + 1 set in OnCreate. For example, the third star
			// gives rating 3, and ShowStars then fills stars 1 to 3.
			rating = (int)((TextView)sender).Tag;
			ShowStars ();
		}

		/// <summary>
		/// Stars up to the rating are filled, a half star shows a kept rating such as 3.5, the rest
		/// are hollow.
		/// </summary>
		void ShowStars ()
		{
			for (int i = 0; i < txtStars.Length; i++) {
				// For rating 3.5, stars 1 to 3 pass this test and are filled. Star 4 fails it but
				// 3.5 > 3, so it becomes half. Star 5 is hollow.
				if (rating >= i + 1)
					txtStars [i].Text = Strings.GetString ("FilledStar");
				else if (rating > i)
					txtStars [i].Text = Strings.GetString ("HalfFilledStar");
				else
					txtStars [i].Text = Strings.GetString ("HollowStar");
			}
		}

		void edtRatingMessage_TextChanged (object sender, global::Android.Text.TextChangedEventArgs e)
		{
			ShowCharacterCount ();
		}

		/// <summary>
		/// Characters left of the message, as on the dialogue answer screen: RatingMaxLength minus
		/// the length typed.
		/// </summary>
		void ShowCharacterCount ()
		{
			try {
				// The null guard lets the counter run when the box has no text, which shows the
				// full RatingMaxLength. The count uses the untrimmed text, while submit trims it.
				txtCharacterCount.Text = (Utility.RatingMaxLength - (edtRatingMessage.Text ?? string.Empty).Length).ToString ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ShowCharacterCount", ex);
			}
		}

		async void btnSubmitRating_Click (object sender, EventArgs e)
		{
			try {
				// Trimming drops leading and trailing spaces from the message before it is sent.
				string message = (edtRatingMessage.Text ?? string.Empty).Trim ();
				LoadingIndicator.Instance.Show (this, Resources.GetString (Resource.String.please_wait));
				JResponse response;
				// The service is disposed as soon as SaveRating returns, and the dialog is closed
				// before the answer is checked.
				using (var service = new SessionService ()) {
					response = await service.SaveRating (sessionId, rating, message);
				}
				LoadingIndicator.Instance.Dismiss ();

				// Only the exact status "Success" closes the screen. A null response falls through
				// to the generic api_error text.
				if (response != null && response.Status == "Success") {
					Utils.CustomToast (this, Resources.GetString (Resource.String.rating_sent));
					OnBackPressed ();
				} else {
					Utils.CustomToast (this, response != null && !string.IsNullOrEmpty (response.ErrorMessage) ? response.ErrorMessage : Resources.GetString (Resource.String.api_error));
				}
			} catch (Exception ex) {
				// Closing the dialog here keeps it from staying up when the call throws. Dismiss
				// does nothing if no dialog is showing.
				LoadingIndicator.Instance.Dismiss ();
				Utility.ExceptionHandler (this.Class.Name, "btnSubmitRating_Click", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.rating_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Every menu item, including the toolbar's back arrow, acts as back.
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
