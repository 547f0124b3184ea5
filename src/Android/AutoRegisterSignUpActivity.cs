/*
 * Shows a prompt screen offering to create an account, styled with the app's top navigation color
 * and Gotham Medium font. Tapping the layout or the "sign up now" text replaces the whole task
 * with SignUpActivity and marks the launch with an "AutoRegister" extra. The cancel button, the
 * toolbar home button and the back key all close this screen with the exit animation. Click
 * handlers are attached in OnResume and removed in OnPause, so they exist only while the activity
 * is in the foreground.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using System.Net.Http;
using CalvaZo.Core;


namespace CalvaZo.Android
{
	[Activity(Theme = "@style/AppTheme" , ScreenOrientation=global::Android.Content.PM.ScreenOrientation.Portrait)]
	public class AutoRegisterSignUpActivity : BaseActivity
	{
		TextView txtSignUpNow;
		TextView txtCreateAccRightNow;
		TextView txtCreateAcc;
		RelativeLayout lyCreateAccount;
		ImageButton imgBtnCancelCreateAcc;

		public AutoRegisterSignUpActivity ()
		{   
		}

		/// <summary>
		/// Binds the views and tints them in the top navigation color. txtCreateAccRightNow and
		/// txtCreateAcc are styled only and get no click handler. Any failure, such as a view id
		/// absent from the layout, goes to Utility.ExceptionHandler.
		/// </summary>
		protected override void OnCreate (Bundle savedInstanceState)
		{
			try {
				base.OnCreate (savedInstanceState);

				SetContentView (Resource.Layout.lyt_autoregister_signup);
				lyCreateAccount = FindViewById<RelativeLayout>(Resource.Id.signup_ll_available_date);
				txtSignUpNow = FindViewById<TextView>(Resource.Id.signup_create_account_txt);
				txtSignUpNow.SetTextColor (Utils.TopNavBackgroundColor);
				txtSignUpNow.SetTypeface (FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);

				txtCreateAccRightNow = FindViewById<TextView>(Resource.Id.signup_create_account_right_now_txt);
				txtCreateAccRightNow.SetTextColor (Utils.TopNavBackgroundColor);
				txtCreateAccRightNow.SetTypeface (FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);

				txtCreateAcc = FindViewById<TextView>(Resource.Id.txt_AutoRegisterHeading);
				txtCreateAcc.SetTextColor (Utils.TopNavBackgroundColor);
				txtCreateAcc.SetTypeface (FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);

				imgBtnCancelCreateAcc = FindViewById<ImageButton> (Resource.Id.imgBtnCancelCreateAcc);
				imgBtnCancelCreateAcc.SetColorFilter (Utils.TopNavBackgroundColor);
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", e);
			}
		}

		/// <summary>
		/// close the created register view
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event args.</param>
		public void CancelCreateAcc(object sender , EventArgs e)
		{
			OnBackPressed ();
		}

		/// <summary>
		/// Callback takes you to create account screen
		/// </summary>
		void CreateAccount (object sender, EventArgs e)
		{
			try {
				Intent intent = new Intent(this , typeof(SignUpActivity));
				// NewTask with ClearTask empties the current task before SignUpActivity starts, so
				// it becomes the only activity and back cannot return here. The Finish below ends
				// this one as well.
				intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop | ActivityFlags.ClearTask);
				intent.PutExtra ("AutoRegister","AutoRegister");
				StartActivity (intent);
				Utils.EnterAnim (this);
				Finish();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "CreateAccount", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Each += here is paired with a -= in OnPause. Without that pairing, repeated resumes
			// would stack handlers and one tap would start SignUpActivity several times.
			lyCreateAccount.Click += CreateAccount;
			imgBtnCancelCreateAcc.Click += CancelCreateAcc;
			txtSignUpNow.Click += CreateAccount;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			lyCreateAccount.Click -= CreateAccount;
			txtSignUpNow.Click -= CreateAccount;
			imgBtnCancelCreateAcc.Click -= CancelCreateAcc;
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				switch (item.ItemId) 
				{
				// The toolbar's up button acts like the back key.
				case global::Android.Resource.Id.Home:
					OnBackPressed ();
					return true;
				}
				return base.OnOptionsItemSelected (item);
			} catch (Exception e) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", e);
				return base.OnOptionsItemSelected (item);
			}
		}

		/// <summary>
		/// CancelCreateAcc and the home button both reach this method. After the base back handling
		/// it calls Finish and then ExitAnim for the closing transition.
		/// </summary>
		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
