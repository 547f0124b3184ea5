using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace CalvaZo.Android
{
	/// <summary>
	/// Helpers of the screens: the application's colours, screen transitions, network state,
	/// toasts and alerts, image loading through Picasso, sizes and the keyboard.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Image sizes asked of the image host. Small to Large add the width of the matching
		/// CalvaZo.ThumbnailSize to the url; None and Original load the url as it is, Custom is for
		/// a url that carries its own size.
		/// </summary>
		public enum ThumbnailSize
		{
			None,
			Small,
			Medium,
			XMedium,
			Large,
			Original,
			Custom
		}

		/// <summary>
		/// Lists whose last sync time is kept in ApiModifiedDate.
		/// </summary>
		public enum CurrenTaskType
		{
			Speakers
		}

		/// <summary>
		/// True while the event details slider of the main screen is open.
		/// </summary>
		public static bool SliderOpened;

		/// <summary>
		/// Colours of the pull-to-refresh spinner.
		/// </summary>
		public static int[] colorSchemes = { Resource.Color.color_ColorPrimary, Resource.Color.main_color, Resource.Color.color_blue };

		#region Colours
		// Each colour is read from the current application settings (Utility.App) every time, so
		// a settings change shows on the next screen; a missing or bad value gives the default.

		public static Color TopNavBackgroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.TopNavBackgroundColor : null, Color.ParseColor("#1F5C99")); }
		}

		public static Color TopNavBarForegroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.TopNavForegroundColor : null, Color.White); }
		}

		public static Color TopNavBackgroundColorAlpha
		{
			get { return WithAlpha(TopNavBackgroundColor); }
		}

		public static Color StatusBarBackgroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.StatusBarBackgroundColor : null, Color.Black); }
		}

		public static Color TabBarBackgroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.TabBarBackgroundColor : null, Color.White); }
		}

		public static Color ProfileBackgroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.ProfileBackgroundColor : null, TopNavBackgroundColor); }
		}

		public static Color ProfileForegroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.ProfileForegroundColor : null, Color.White); }
		}

		public static Color ProfileForegroundColorAlpha
		{
			get { return WithAlpha(ProfileForegroundColor); }
		}

		public static Color EventBackgroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.EventBackgroundColor : null, Color.White); }
		}

		public static Color EventForegroundColor
		{
			get { return GetColor(Utility.App != null ? Utility.App.EventForegroundColor : null, Color.Black); }
		}

		/// <summary>
		/// A hex colour of the settings, with or without the leading "#".
		/// </summary>
		static Color GetColor(string hex, Color defaultColor)
		{
			try {
				if (string.IsNullOrWhiteSpace(hex))
					return defaultColor;
				hex = hex.Trim();
				if (!hex.StartsWith("#"))
					hex = "#" + hex;
				return Color.ParseColor(hex);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "GetColor", ex);
				return defaultColor;
			}
		}

		/// <summary>
		/// The colour at 70% opacity, for secondary text and icons.
		/// </summary>
		static Color WithAlpha(Color color)
		{
			return Color.Argb(179, color.R, color.G, color.B);
		}

		public static Color GetColorFromHex(int argb)
		{
			return new Color(argb);
		}
		#endregion

		#region Navigation
		/// <summary>
		/// Transition of a screen being opened; called after StartActivity.
		/// </summary>
		public static void EnterAnim(Context context)
		{
			try {
				var activity = context as Activity;
				if (activity != null)
					activity.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "EnterAnim", ex);
			}
		}

		/// <summary>
		/// Transition of a screen being closed; called after Finish or OnBackPressed.
		/// </summary>
		public static void ExitAnim(Context context)
		{
			try {
				var activity = context as Activity;
				if (activity != null)
					activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "ExitAnim", ex);
			}
		}

		/// <summary>
		/// Actions that need an account send a guest to the sign-up prompt.
		/// </summary>
		public static void NavigateToSignUp(Context context)
		{
			try {
				var intent = new Intent(context, typeof(AutoRegisterSignUpActivity));
				context.StartActivity(intent);
				EnterAnim(context);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "NavigateToSignUp", ex);
			}
		}

		/// <summary>
		/// After a tap on the event's status: an event that can be checked in is checked in and
		/// opens in MainActivity; a checked-in one was just checked out, so the event list opens.
		/// </summary>
		public static async void GetScreenActivity(Activity activity)
		{
			try {
				var eventItem = activity.Intent.GetStringExtra("EventData")?.Deserialize<Event>();
				if (eventItem != null && !eventItem.IsCheckedin && eventItem.CanCheckin) {
					var response = await new EventService().ActivateEvent(eventItem.Id);
					if (!response.IsSuccess || response.Result == null) {
						CustomToast(activity, response.ErrorMessage);
						return;
					}
					SQLClient<Event>.Instance.InsertOrReplace(response.Result.ToString().Deserialize<Event>());
					Utility.EventId = eventItem.Id;
					SharedPreferences.Instance.EventId = eventItem.Id;
					var main = new Intent(activity, typeof(MainActivity));
					main.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
					main.PutExtra("open", Utility.App.EnableActivityFeed ? 1 : 0);
					activity.StartActivity(main);
					EnterAnim(activity);
					activity.Finish();
					return;
				}
				var intent = new Intent(activity, typeof(EventsActivity));
				intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.ClearTask | ActivityFlags.NewTask);
				activity.StartActivity(intent);
				ExitAnim(activity);
				activity.Finish();
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "GetScreenActivity", ex);
			}
		}
		#endregion

		#region Network, messages
		public static bool IsNetworkAvailable
		{
			get {
				try {
					var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
					var networkInfo = connectivityManager.ActiveNetworkInfo;
					return networkInfo != null && networkInfo.IsConnected;
				} catch (Exception ex) {
					Utility.ExceptionHandler("Utils", "IsNetworkAvailable", ex);
					return false;
				}
			}
		}

		public static void CustomToast(Context context, string message)
		{
			try {
				if (!string.IsNullOrEmpty(message))
					Toast.MakeText(context, message, ToastLength.Short).Show();
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "CustomToast", ex);
			}
		}

		public static void ShowToast(Context context, string message)
		{
			try {
				if (!string.IsNullOrEmpty(message))
					Toast.MakeText(context, message, ToastLength.Long).Show();
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "ShowToast", ex);
			}
		}

		/// <summary>
		/// An alert with up to two buttons; a blank text leaves its button out. positiveAction gets
		/// true for the positive button and false for the negative one.
		/// </summary>
		public static void ShowAlert(Context context, string title, string message, string positiveText, Action<bool> positiveAction, string negativeText)
		{
			try {
				var builder = new AlertDialog.Builder(context);
				if (!string.IsNullOrEmpty(title))
					builder.SetTitle(title);
				builder.SetMessage(message);
				builder.SetCancelable(false);
				if (!string.IsNullOrEmpty(positiveText)) {
					builder.SetPositiveButton(positiveText, (sender, e) => {
						if (positiveAction != null)
							positiveAction(true);
					});
				}
				if (!string.IsNullOrEmpty(negativeText)) {
					builder.SetNegativeButton(negativeText, (sender, e) => {
						if (positiveAction != null)
							positiveAction(false);
					});
				}
				builder.Create().Show();
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "ShowAlert", ex);
			}
		}

		public static bool ValidateEmail(string email)
		{
			if (string.IsNullOrWhiteSpace(email))
				return false;
			return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}
		#endregion

		#region Images
		/// <summary>
		/// Shows a drawable of the app, or the picture at localPath (a file on the phone, or an
		/// address) when one is given; a width or height above 0 resizes it.
		/// </summary>
		public static void SetLocalImage(Context context, int resourceId, ImageView imageView, string localPath = null, int width = 0, int height = 0)
		{
			try {
				var picasso = global::Square.Picasso.Picasso.With(context);
				var request = string.IsNullOrEmpty(localPath) ? picasso.Load(resourceId) : picasso.Load(localPath.Contains("://") ? localPath : "file://" + localPath);
				if (width > 0 || height > 0)
					request = request.Resize(width, height);
				request.Into(imageView);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "SetLocalImage", ex);
			}
		}

		/// <summary>
		/// Loads an image url into the view. largeImage keeps the full size (no thumbnail width);
		/// placeHolder is shown for a missing or broken image, and while loading when
		/// LoadPlaceHolder is set; a cornerRadius above 0 crops to a circle, ringed when borderWidth
		/// is above 0; Scale_Type 3 fits and center-crops the image to the view.
		/// </summary>
		public static void SetRemoteImage(ImageView imageView, string url, bool largeImage = false, bool LoadPlaceHolder = false, Drawable placeHolder = null,
			ThumbnailSize thumbnailSize = ThumbnailSize.None, int cornerRadius = 0, int Scale_Type = 0, int borderWidth = 0, Color? borderColor = null)
		{
			try {
				if (string.IsNullOrWhiteSpace(url)) {
					if (placeHolder != null)
						imageView.SetImageDrawable(placeHolder);
					return;
				}
				if (!largeImage)
					url = GetThumbnailUrl(url, thumbnailSize);

				var request = global::Square.Picasso.Picasso.With(imageView.Context).Load(url);
				if (placeHolder != null) {
					if (LoadPlaceHolder)
						request = request.Placeholder(placeHolder);
					request = request.Error(placeHolder);
				}
				if (Scale_Type == 3)
					request = request.Fit().CenterCrop();
				if (cornerRadius > 0)
					request = request.Transform(new CircleTransform(borderWidth > 0, cornerRadius));
				request.Into(imageView);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "SetRemoteImage", ex);
			}
		}

		/// <summary>
		/// Adds the width of the size to the url, e.g. "a.png" with Medium gives "a.png?w=160".
		/// </summary>
		static string GetThumbnailUrl(string url, ThumbnailSize thumbnailSize)
		{
			global::CalvaZo.ThumbnailSize size;
			if (thumbnailSize == ThumbnailSize.None || thumbnailSize == ThumbnailSize.Original || thumbnailSize == ThumbnailSize.Custom)
				return url;
			if (!Enum.TryParse(thumbnailSize.ToString(), out size))
				return url;
			return string.Format("{0}{1}w={2}", url, url.Contains("?") ? "&" : "?", (int)size);
		}

		/// <summary>
		/// The default picture of a user without one.
		/// </summary>
		public static void SetPlaceHolder(Context context, ImageView imageView)
		{
			try {
				SetLocalImage(context, Resource.Drawable.ic_user_placeholder, imageView);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "SetPlaceHolder", ex);
			}
		}

		/// <summary>
		/// Loads the url blurred by radius, as a background behind a header.
		/// </summary>
		public static void SetBlurImage(Context context, ImageView imageView, string url, int radius)
		{
			try {
				if (string.IsNullOrWhiteSpace(url))
					return;
				global::Square.Picasso.Picasso.With(context).Load(url).Transform(new BlurTransFormation(context as Activity, radius)).Into(imageView);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "SetBlurImage", ex);
			}
		}

		public static Bitmap drawableToBitmap(Drawable drawable)
		{
			var bitmapDrawable = drawable as BitmapDrawable;
			if (bitmapDrawable != null && bitmapDrawable.Bitmap != null)
				return bitmapDrawable.Bitmap;
			int width = Math.Max(drawable.IntrinsicWidth, 1);
			int height = Math.Max(drawable.IntrinsicHeight, 1);
			Bitmap bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
			Canvas canvas = new Canvas(bitmap);
			drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
			drawable.Draw(canvas);
			return bitmap;
		}
		#endregion

		#region Sizes, keyboard, toolbar
		public static int getSystemWidth(Context context)
		{
			return context.Resources.DisplayMetrics.WidthPixels;
		}

		public static int getSystemHeight(Context context)
		{
			return context.Resources.DisplayMetrics.HeightPixels;
		}

		public static int DpToPixels(int dp)
		{
			return (int)(dp * Application.Context.Resources.DisplayMetrics.Density + 0.5f);
		}

		public static void HideKeyboard(View view)
		{
			try {
				var inputMethodManager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
				inputMethodManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "HideKeyboard", ex);
			}
		}

		public static void ShowKeyboard(View view)
		{
			try {
				var inputMethodManager = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
				inputMethodManager.ShowSoftInput(view, ShowFlags.Implicit);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "ShowKeyboard", ex);
			}
		}

		/// <summary>
		/// Gives the toolbar's title the app's font and the top bar's text colour; called once the
		/// title is set.
		/// </summary>
		public static void EditToolbar(global::Android.Support.V7.Widget.Toolbar toolbar, Context context)
		{
			try {
				for (int i = 0; i < toolbar.ChildCount; i++) {
					var textView = toolbar.GetChildAt(i) as TextView;
					if (textView != null) {
						textView.SetTypeface(FontFactory.GetGothamMedium(context), TypefaceStyle.Normal);
						textView.SetTextColor(TopNavBarForegroundColor);
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "EditToolbar", ex);
			}
		}

		/// <summary>
		/// The toolbar's save menu with its item shown as a text action, as ChangePasswordActivity
		/// has it: taps arrive through onClick.
		/// </summary>
		public static void SetTextAction(Activity activity, IMenu menu, string text, EventHandler onClick)
		{
			activity.MenuInflater.Inflate(Resource.Menu.SaveMenu, menu);
			IMenuItem item = menu.FindItem(Resource.Id.action_save);
			View actionView = activity.LayoutInflater.Inflate(Resource.Layout.ToolbarActionTextLayout, null, false);
			TextView txtViewAction = actionView.FindViewById<TextView>(Resource.Id.txtViewAction);
			txtViewAction.Text = text;
			txtViewAction.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
			txtViewAction.SetTextColor(TopNavBarForegroundColor);
			txtViewAction.Click += onClick;
			item.SetTitle(text);
			item.SetActionView(actionView);
		}
		#endregion

		#region Dates
		/// <summary>
		/// An RSS pubDate (RFC 822, e.g. "Mon, 05 Jun 2017 10:00:00 GMT" or "... +0200") in UTC.
		/// An unreadable date gives DateTime.MinValue.
		/// </summary>
		public static DateTime ZoneTimeToDateTime(string pubDate)
		{
			if (string.IsNullOrWhiteSpace(pubDate))
				return DateTime.MinValue;
			string value = pubDate.Trim();
			string[,] zones = { { "GMT", "+0000" }, { "UTC", "+0000" }, { "UT", "+0000" }, { "EDT", "-0400" }, { "EST", "-0500" },
				{ "CDT", "-0500" }, { "CST", "-0600" }, { "MDT", "-0600" }, { "MST", "-0700" }, { "PDT", "-0700" }, { "PST", "-0800" }, { "Z", "+0000" } };
			for (int i = 0; i < zones.GetLength(0); i++) {
				if (value.EndsWith(" " + zones[i, 0])) {
					value = value.Substring(0, value.Length - zones[i, 0].Length) + zones[i, 1];
					break;
				}
			}
			DateTimeOffset result;
			string[] formats = { "ddd, dd MMM yyyy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm:ss zzz", "dd MMM yyyy HH:mm:ss zzz", "ddd, dd MMM yyyy HH:mm zzz" };
			if (DateTimeOffset.TryParseExact(value.Replace("+0000", "+00:00"), formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result)
				|| DateTimeOffset.TryParseExact(value, formats, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result)
				|| DateTimeOffset.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result))
				return result.UtcDateTime;
			return DateTime.MinValue;
		}
		#endregion

		#region Settings
		/// <summary>
		/// Fetches the settings of application appId and keeps them as the current settings
		/// (Utility.App and the ApplicationSettings table); a refusal is shown on context. caller
		/// names the screen asking, for the log.
		/// </summary>
		public static async Task<JResponse> GetAppSettings(Context context, int appId, string caller)
		{
			JResponse response = null;
			try {
				response = await APIClient.Instance.ProcessGetRequestAsync<JResponse>(string.Format("mApplication/Settings?appId={0}", appId), "application/json");
				if (response != null && response.Result != null) {
					var settings = response.Result.ToString().Deserialize<ApplicationSettings>();
					SQLClient<ApplicationSettings>.Instance.DeleteAll();
					SQLClient<ApplicationSettings>.Instance.InsertOrReplace(settings);
					Utility.App = settings;
					return response;
				}
				// The server refuses an unknown application id: the asking screen shows why.
				if (response != null)
					CustomToast(context, response.ErrorMessage);
			} catch (Exception ex) {
				Utility.ExceptionHandler("Utils", "GetAppSettings (" + caller + ")", ex);
			}
			if (response == null) {
				response = new JResponse();
				response.Status = "Failed";
				response.ErrorMessage = "Server Failed";
			}
			return response;
		}
		#endregion
	}
}
