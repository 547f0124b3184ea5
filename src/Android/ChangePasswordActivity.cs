/*
 * Shows a screen with current, new and confirm password fields and a save action in the toolbar.
 * OnCreate inflates the layout, sets up the toolbar through SetUpActionBar and sets fonts on the
 * fields. OnPrepareOptionsMenu builds the save action view and wires its click to ChangePassword.
 * ChangePassword first sends the signed-in user's email and current password to the login API, and
 * only if that succeeds sends the new and confirm passwords to UserService. A successful change
 * closes the screen through ClickOkBtn, a refusal shows the server's message as a toast, and the
 * home arrow leaves through OnBackPressed like the back key.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Widget;
using Newtonsoft.Json.Linq;
using AndroidHUD;
using Android.Text;
using Android.Graphics;
using Android.Views.InputMethods;

namespace CalvaZo.Android
{
	[Activity (Theme="@style/AppTheme", ScreenOrientation=ScreenOrientation.Portrait)]
	public class ChangePasswordActivity : BaseActivity
	{
		#region Fields

		private global::Android.Support.V7.Widget.Toolbar toolbar;
		/// <summary>
		/// ChangePassword reads these fields as they stand when save is tapped; they are not
		/// checked locally before being sent.
		/// </summary>
		private EditText edtTxtCurrentPassword,edtTxtNewPassword,edtTxtConfirmPassword;
		private TextView txtViewLabel;
		private TextView txtViewCurrentPasswordFontAwesome,txtViewNewPasswordFontAwesome,txtViewConfirmPasswordFontAwesome;

		#endregion

		#region Constructors

		public ChangePasswordActivity ()
		{
		}

		#endregion

		#region Override Methods

		protected override void OnCreate (Bundle savedInstanceState)
		{
			// Any failure during setup goes to Utility.ExceptionHandler and is swallowed, so the
			// activity still shows with whatever views were bound before the failure.
			try
			{
				base.OnCreate (savedInstanceState);

				SetContentView(Resource.Layout.ChangePasswordLayout);

				//Find view by id for Toolbar
				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar); 
				// SetUpActionBar uses the toolbar field, so the toolbar has to be found before
				// this call.
				SetUpActionBar();

				// Each icon view gets the FontAwesome typeface before its text, so the string
				// under the Lock key is drawn in that face.
				txtViewCurrentPasswordFontAwesome = FindViewById<TextView>(Resource.Id.txtViewCurrentPasswordFontAwesome);
				txtViewCurrentPasswordFontAwesome.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtViewCurrentPasswordFontAwesome.Text = Strings.GetString ("Lock");

				edtTxtCurrentPassword = FindViewById<EditText>(Resource.Id.edtTxtCurrentPassword); 
				edtTxtCurrentPassword.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);

				txtViewNewPasswordFontAwesome = FindViewById<TextView>(Resource.Id.txtViewNewPasswordFontAwesome);
				txtViewNewPasswordFontAwesome.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtViewNewPasswordFontAwesome.Text = Strings.GetString ("Lock");

				edtTxtNewPassword = FindViewById<EditText>(Resource.Id.edtTxtNewPassword); 
				edtTxtNewPassword.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);

				txtViewConfirmPasswordFontAwesome = FindViewById<TextView>(Resource.Id.txtViewConfirmPasswordFontAwesome);
				txtViewConfirmPasswordFontAwesome.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				txtViewConfirmPasswordFontAwesome.Text = Strings.GetString ("Lock");

				txtViewLabel = FindViewById<TextView> (Resource.Id.txtViewLabel); 
				txtViewLabel.SetTypeface(FontFactory.GetGothamMedium(this), TypefaceStyle.Normal);

				edtTxtConfirmPassword = FindViewById<EditText>(Resource.Id.edtTxtConfirmPassword); 
				edtTxtConfirmPassword.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (Class.Name, "OnCreate-->", ex);
			}
		}

		/// <summary>
		/// Attached as the Click handler of the save action view; it is async void, so exceptions
		/// from either awaited call are caught here because no caller could observe them.
		/// </summary>
		async public void ChangePassword (object sender, EventArgs e)
		{
			try
			{
				UserService objUserService = new UserService();
				JObject objUserJObject = new JObject();
				JResponse response = new JResponse();
				// The current password is checked first; a refusal (or no answer) stops the flow
				// before the change call is made.
				objUserJObject.Add("Password", edtTxtCurrentPassword.Text);
                    // The login response is reused: on success it is replaced by the change
                    // result, so the refusal check at the end looks at whichever call ran last.
                    response = await APIClient.Instance.GetLogin(Utility.CurrentUser.Email, edtTxtCurrentPassword.Text);
				if(response != null && response.IsSuccess)
				{
					// A fresh object replaces the one built above, so the change request carries
					// only Password, ConfirmPassword and Email.
					objUserJObject = new JObject();
					objUserJObject.Add("Password", edtTxtNewPassword.Text);
					objUserJObject.Add("ConfirmPassword", edtTxtConfirmPassword.Text);
					// The email is the signed-in user's, whose password was just checked.
					objUserJObject.Add("Email", Utility.CurrentUser.Email);
                        response = await objUserService.ChangePassword(objUserJObject);
					// The screen closes only when the change is accepted; otherwise the user stays
					// to retry.
					if(response.IsSuccess)
					{
						ClickOkBtn(true);
					}
				}
				// A refusal of either call shows the server's message.
				if(response != null && !response.IsSuccess)
				{
					Utils.CustomToast(this, response.ErrorMessage);
				}
			} catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "ChangePassword-->", ex);
			}			
		}

		/// <summary>
		/// Closes the activity only when isClick is true; passing false leaves the screen open.
		/// </summary>
		public void ClickOkBtn(bool isClick)
		{
			try
			{
			    if(isClick)
			    {
				    Finish();
			    }
			} catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "clickOkBtn-->", ex);
			}
		}

		/// <summary>
		/// The menu is inflated here rather than in OnCreateOptionsMenu, so this runs on every menu
		/// preparation; the menu is cleared first, so it keeps one save item with one Click handler.
		/// </summary>
		public override bool OnPrepareOptionsMenu (IMenu menu)
		{
			try
			{
				menu.Clear ();
				MenuInflater.Inflate (Resource.Menu.SaveMenu, menu);
				IMenuItem saveItem = menu.FindItem (Resource.Id.action_save);
				// The action view is inflated with no parent and handed to the menu item; taps on
				// a custom action view go to the view, which is why the handler is attached to its
				// text view rather than handled in OnOptionsItemSelected.
				View actionView = LayoutInflater.Inflate (Resource.Layout.ToolbarActionTextLayout, null, false);
				TextView txtViewAction = actionView.FindViewById<TextView> (Resource.Id.txtViewAction);
				txtViewAction.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtViewAction.SetTextColor (Utils.TopNavBarForegroundColor);
				txtViewAction.Click += ChangePassword;
				saveItem.SetActionView (actionView);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnPrepareOptionsMenu", ex);
			}
			// Returning true keeps the menu displayed, even when building it failed.
			return true;
		}

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			return base.OnCreateOptionsMenu (menu);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try
			{
				// The toolbar's up arrow, shown with the cancel icon, reports the platform Home id
				// and takes the same exit path as the back key.
				if (item.ItemId == global::Android.Resource.Id.Home)
				{
					OnBackPressed ();
					return true;
				}
				return base.OnOptionsItemSelected (item);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				// On failure the item is still passed to the base class, so the result reflects
				// default handling.
				return base.OnOptionsItemSelected (item);
			}
		}

		public override void OnBackPressed ()
		{
			base.OnBackPressed ();
			// The exit animation runs after the base call, which by default finishes the activity.
			Utils.ExitAnim (this);
			Finish ();
		}

		#endregion

		#region Private Method

		/// <summary>
		/// Colors the toolbar, installs it as the support action bar, then sets the title and the
		/// up indicator; SetSupportActionBar has to come before the SupportActionBar calls below.
		/// </summary>
		private void SetUpActionBar ()
		{
			try
			{
				//Using toolbar as ActionBar
				toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);

				SupportActionBar.Title = this.Resources.GetString(Resource.String.strChangePassword);
				SupportActionBar.SetHomeButtonEnabled(true); 
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.cancelIcon);
				Utils.EditToolbar (toolbar, this);
			}
			catch(Exception ex)
			{
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar-->", ex);
			}
		}

		/// <summary>
		/// Both lifecycle overrides only defer to the base class.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();
		}
		protected override void OnPause ()  
		{
			base.OnPause ();
		}

		#endregion
	}
}
