using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// Shows one web page: the "Path" extra is the address and "Title" goes in the toolbar. Links
	/// on the page open in the same view, and back steps through the pages seen here before it
	/// closes the screen.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class WebViewActivity : BaseActivity
	{
		Toolbar toolbar;
		WebView webView;
		string strPath, strTitle, strFrom;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.web_view_page);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				webView = FindViewById<WebView> (Resource.Id.webViewPage);

				strPath = Intent.GetStringExtra ("Path");
				strTitle = Intent.GetStringExtra ("Title");
				// Only the drawer footer sends From ("MainActivity").
				strFrom = Intent.GetStringExtra ("From");

				SetUpActionBar ();

				webView.Settings.JavaScriptEnabled = true;
				webView.SetWebViewClient (new WebViewClient ());
				if (!string.IsNullOrEmpty (strPath)) {
					webView.LoadUrl (strPath);
				} else {
					Utils.CustomToast (this, Resources.GetString (Resource.String.url_not_available));
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = strTitle;
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				// Opened from the drawer footer the page shows the close icon; opened from a
				// detail screen it shows the back arrow.
				if (strFrom == "MainActivity")
					SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.cancelIcon);
				else
					SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.icon_back);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The toolbar's only item is home, which closes the page whatever its history.
			Finish ();
			Utils.ExitAnim (this);
			return true;
		}

		public override void OnBackPressed ()
		{
			if (webView != null && webView.CanGoBack ()) {
				webView.GoBack ();
				return;
			}
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
