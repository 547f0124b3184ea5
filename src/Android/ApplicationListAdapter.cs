/*
 * Binds a list of Applications to recycled rows and switches the app when a row is tapped. GetView
 * inflates a row once, keeps its views in an ApplicationListHolder stored in the row's Tag, and on
 * every call fills the title, ID and either the remote logo or a tinted one-letter placeholder.
 * Each row's click target stores its position in its own Tag, and the click handler reads it back
 * to find the chosen entry. The click handler clears the local database and the stored session
 * data, saves the new application ID, rebuilds the database and restarts at the splash screen with
 * the task cleared.
 */
using System;
using Android.App;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Content;
using System.IO;
using Android.Text;
using Android.Text.Style;

namespace CalvaZo.Android
{
	/// <summary>
	/// The list passed in is kept by reference, not copied, and Count and the indexer read it
	/// directly.
	/// </summary>
	public class ApplicationListAdapter : BaseAdapter<Applications>
	{
		private List<Applications> listApp;
		private Activity activity;
		private View view;

		public ApplicationListAdapter(List<Applications> _listApplications, Activity _activity)
		{
			listApp = _listApplications;
			activity = _activity;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>
		/// Reuses convertView when its Tag holds a holder; otherwise inflates a new row and caches
		/// its views, so the FindViewById and font setup run only once per row.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = listApp[position];
			view = convertView;
			try
			{
				ApplicationListHolder holder = null;
				if (view != null)
					holder = view.Tag as ApplicationListHolder;
				if (holder == null)
				{
					holder = new ApplicationListHolder();
					view = LayoutInflater.From(activity).Inflate(Resource.Layout.listrow_ApplicationList, null);

					holder.txtAppId = view.FindViewById<TextView>(Resource.Id.txtAppId);
					holder.txtAppId.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.txtAppId.SetTextColor(Color.ParseColor(activity.Resources.GetString(Resource.Color.color_TextappBlue)));

					holder.txtAppTitle = view.FindViewById<TextView>(Resource.Id.txtAppTitle);
					holder.txtAppTitle.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.txtAppTitle.SetTextColor(Color.ParseColor (activity.Resources.GetString (Resource.Color.color_app_title)));

					holder.imgApp = view.FindViewById<ImageView>(Resource.Id.imgApp);
					holder.lnlApp = view.FindViewById<LinearLayout>(Resource.Id.lnlApp);

					holder.rltEmpty = view.FindViewById<RelativeLayout> (Resource.Id.rltEmpty);
					holder.txtEmpty = view.FindViewById<TextView> (Resource.Id.txtEmpty);
					holder.txtEmpty.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					holder.txtEmpty.SetTextColor (Color.ParseColor (activity.Resources.GetString (Resource.Color.color_ColorPrimary)));

					view.Tag = holder;
				}

				if (!string.IsNullOrEmpty(item.ApplicationName))
				{
					holder.txtAppTitle.Visibility = ViewStates.Visible;
					// The title is the "Position" string, a space, a null character, a space and
					// the name; the spans below style it by index.
					holder.txtAppTitle.Text = Strings.GetString("Position") + " \0 " + item.ApplicationName;
					try
					{
						int len = holder.txtAppTitle.Text.Length;
						if (len > 0)
						{
							SpannableStringBuilder text = new SpannableStringBuilder(holder.txtAppTitle.Text.ToString());
							//Set FontAwesome Font Icon and color
							text.SetSpan(new CustomTypeFaceSpan("", FontFactory.GetFontAwesome(activity)), 0, 1, SpanTypes.ExclusiveExclusive);
							text.SetSpan(new ForegroundColorSpan(Color.ParseColor(activity.Resources.GetString(Resource.Color.color_ColorPrimary))), 0, 1, SpanTypes.ExclusiveExclusive);
							// The rest, from index 1 to the full length, uses Gotham Light; for a
							// 12-character title that is 1 to 12.
							text.SetSpan(new CustomTypeFaceSpan("", FontFactory.GetGothamLight(activity)), 1, len, SpanTypes.ExclusiveExclusive);
							//Apply converted values to UI
							holder.txtAppTitle.TextFormatted = text;
						}
					}
					catch (Exception ex)
					{
						Utility.ExceptionHandler(this.Class.Name, "SetSpan", ex);
					}
				}
				else
					holder.txtAppTitle.Visibility = ViewStates.Gone;


				if (!string.IsNullOrEmpty(item.Id.ToString()))
				{
					holder.txtAppId.Visibility = ViewStates.Visible;
					// Shown as "ID : " followed by the Id, e.g. "ID : 42".
					holder.txtAppId.Text = string.Format("{0} {1}", "ID :", item.Id.ToString());
				}
				else
					holder.txtAppId.Visibility = ViewStates.Gone;
				

				if (!string.IsNullOrEmpty (item.LogoUrl)) 
				{
					holder.rltEmpty.Visibility = ViewStates.Gone;
					holder.imgApp.Visibility = ViewStates.Visible;
					// The logo is loaded at medium thumbnail size with a 10-pixel corner radius,
					// no border and no placeholder.
					Utils.SetRemoteImage (holder.imgApp, item.LogoUrl, largeImage: false, LoadPlaceHolder: false, placeHolder: null, thumbnailSize: Utils.ThumbnailSize.Medium, cornerRadius: 10, borderWidth: 0, borderColor: null);
				} 
				else 
				{
					// A row with no logo shows the first letter of ApplicationName over a tinted
					// background; a row without a name shows no letter.
					holder.rltEmpty.Visibility = ViewStates.Visible;
					holder.imgApp.Visibility = ViewStates.Gone;
					holder.txtEmpty.Text = string.IsNullOrEmpty (item.ApplicationName) ? string.Empty : item.ApplicationName.Substring (0, 1);
					Drawable background = holder.rltEmpty.Background;
					// Alpha is 100 on the 0 to 255 scale, so the tint is partly transparent.
					background.Alpha = 100;
					// Recycled rows are re-tinted on every bind; the old filter is cleared before
					// the primary colour is applied.
					background.ClearColorFilter ();
					background.SetColorFilter (Color.ParseColor (activity.Resources.GetString (Resource.Color.color_ColorPrimary)), PorterDuff.Mode.SrcAtop);
				}
				
				// Boxes the position into the click target's Tag so lnlApp_Click can map a tap
				// back to its list entry.
				holder.lnlApp.Tag = position;

				// Removing before adding keeps one subscription per recycled row, so a tap runs
				// the handler only once.
				holder.lnlApp.Click -= lnlApp_Click;
				holder.lnlApp.Click += lnlApp_Click;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetView", ex);
			}

			return view;
		}

        public override int Count
        {
            get
            {
                return listApp.Count;
            }
        }

		/// <summary>
		/// Returns null when no list was supplied.
		/// </summary>
		public override Applications this[int index] {
			get {
				return listApp != null ? listApp [index] : null;
			}
		}

		/// <summary>
		/// Derives from Java.Lang.Object so an instance can be stored in a View's Tag.
		/// </summary>
		private class ApplicationListHolder : Java.Lang.Object
		{
			public TextView txtAppTitle { get; set; }

			public TextView txtAppId { get; set; }

			public LinearLayout lnlApp { get; set; }

			public ImageView imgApp { get; set; }

			public RelativeLayout rltEmpty { get; set; }

			public TextView txtEmpty { get; set; }
		}
			
		private void lnlApp_Click(object sender, EventArgs e)
		{
			try
			{
				LinearLayout lnl = (LinearLayout)sender;
				int position = (int)lnl.Tag;
				var item = listApp[position];
					try
					{
						//Clear DB of previous app
						DataBase.Instance.DeleteDBData();
						SharedPreferences.Instance.IsRegisteredUser = false;
						SharedPreferences.Instance.IsUserLogin = false;
                        //Clear token
                        SharedPreferences.Instance.AuthToken = null;
                        // Set to DateTime.MaxValue together with the null token.
                        SharedPreferences.Instance.TokenExpiryDate = DateTime.MaxValue;
                        SharedPreferences.Instance.EventId = null;
                        SharedPreferences.Instance.Account = null;
                        //save new appID for api calls
                        Utility.ApplicationId = item.Id.ToString();
                        SharedPreferences.Instance.IsAppSelected = true;
						//save new appID so that when app is restarted, the new id is fetched
						SharedPreferences.Instance.ApplicationId = item.Id.ToString();
						//Delete FeatureImage.png file
						var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
						var filePath = System.IO.Path.Combine(documentsPath, "FeatureImage.png");
						var fullPath = string.Join("/", documentsPath, "FeatureImage.png");
						// Checks the path under the Personal folder, then removes the file through
						// the activity's DeleteFile by name.
						if (File.Exists(fullPath))
						{
							activity.DeleteFile("FeatureImage.png");
						}
						//delete previous apps from table
						SQLClient<ApplicationSettings>.Instance.DeleteAll();
						//recreate app settings table
						Utility.InitializeDatabase ();
						//navigate to splash app and load for login screen
						Intent intent = new Intent(activity, typeof(SplashScreenActivity));
						// NewTask with ClearTask drops the whole back stack, so back from the
						// splash screen cannot return to this list.
						intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask
					| ActivityFlags.ClearTop);
						// The "From" extra is set to "AdminChangeApp" for the splash screen.
						intent.PutExtra("From", "AdminChangeApp");
						activity.StartActivity(intent);
						Utils.EnterAnim(activity);
						// Finishing after starting the splash screen and its enter animation takes
						// this screen out of the task.
						activity.Finish();
					}
					catch (Exception ex)
					{
						Utility.ExceptionHandler(this.Class.Name, "logout", ex);
					}
				
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "lnlApp_CLick", ex);
			}
		}
	}
}
