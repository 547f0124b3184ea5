/*
 * Shows an event's posts in a RecyclerView as one header row, one row per post, and a loading row
 * at the end while the owning fragment has not finished loading. Adapter positions are shifted by
 * one for the header. Each post row and its click targets therefore carry the post's index in
 * postList, and the click handlers read that index back from view tags or the holder. Taps open
 * detail, profile, likers, comment and video screens, toggle likes, or open a hide/delete/report
 * menu that calls the post service and refreshes the list on the UI thread. One shared MediaPlayer
 * and one timer serve all audio. The play icon stores the active post index in currentPos and
 * triggers a full rebind, and binding starts or stops playback based on that index.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Media;
using Newtonsoft.Json;
using System.Threading;
using Android.Net;
using Android.Views.Animations;
using Android.Support.V4.App;
using Android.Support.V4.View;
using System.Timers;

namespace CalvaZo.Android
{
	/// <summary>
	/// Adapter with three row kinds: the event header at position 0, post rows, and an optional
	/// trailing loader row.
	/// </summary>
	public class ActivityRecyclerViewAdapter: RecyclerView.Adapter
	{

		/// <summary>
		/// Context for inflating resources, starting screens and posting work back to the UI
		/// thread.
		/// </summary>
		public Activity activity;
		/// <summary>
		/// The adapter reads this list directly. Hide and delete remove from it, and like replaces
		/// an entry in it, so the caller's list changes as well unless updateItems has swapped in
		/// another list.
		/// </summary>
		public List<Post> postList;
		/// <summary>
		/// The event shown in the header row. Most header fields are read without a null check, so
		/// a null event ends up in the header's exception handler.
		/// </summary>
		Event CurrEvent;
		/// <summary>
		/// The single player for all audio rows. playAudio replaces it, and completion or an idle
		/// rebind releases it and sets it back to null.
		/// </summary>
		public MediaPlayer mediaPlayer;
		/// <summary>
		/// Drives the once-per-second clock and progress update for whichever row is currently
		/// playing audio.
		/// </summary>
		System.Timers.Timer update_timer;
		/// <summary>
		/// Holds the reply of the most recent hide, delete or report call.
		/// </summary>
		JResponse response;
		global::Android.Support.V4.App.Fragment fragment;
		By _user;

		/// <summary>
		/// Left at the default 0, this is the view type for post rows.
		/// </summary>
		int View_Item;
		/// <summary>
		/// Used both as the header view type and as the single extra item the header adds to
		/// ItemCount.
		/// </summary>
		int View_Header = 1;
		/// <summary>
		/// Used both as the loader view type and as the two extra items (header plus loader) added
		/// to ItemCount while loading continues.
		/// </summary>
		int View_Loader = 2;

		/// <summary>
		/// Index in postList of the post whose audio should be playing, or -1 when none. Adapter
		/// positions are not stored here.
		/// </summary>
		int currentPos = -1;

		/// <summary>
		/// The fragment defaults to null, but whenever postList has posts, ItemCount casts it to
		/// ActivityFragment and reads loadComplete, so it must be supplied in that case.
		/// </summary>
		public ActivityRecyclerViewAdapter (Activity activity,List<Post> _postList,Event currEvent,global::Android.Support.V4.App.Fragment fragment=null)
		{
			postList = _postList;
			this.activity = activity;
			this.CurrEvent = currEvent;
			this.fragment = fragment;
		}

		/// <summary>
		/// Position 0 is always the header. The footer check runs only when posts exist, and every
		/// other position is a post row.
		/// </summary>
		public override int GetItemViewType (int position)
		{
			if (position == 0) {
				return View_Header;
			}
			if (postList.Count > 0 && isfooter (position)) {
				return View_Loader;
			}
			return View_Item;
		}
		/// <summary>
		/// With posts and loading finished, the count is posts plus the header. With posts still
		/// loading, it is posts plus the header plus the loader. For example, 3 posts while loading
		/// gives 5: the header at 0, posts at 1 to 3, and the loader at 4. With no posts, only the
		/// header is counted.
		/// </summary>
		public override int ItemCount {
			get {
				// The count reads the fragment's loadComplete flag on every call, so that flag
				// decides whether the loader row exists.
				if (postList.Count > 0 && (((ActivityFragment)fragment).loadComplete)) {
					return postList.Count + View_Header;
				} else if (postList.Count > 0 && !(((ActivityFragment)fragment).loadComplete)) {
					return postList.Count + View_Loader;
				}
				return View_Header;
			}
		}

		/// <summary>
		/// Inflates the layout for the view type given by GetItemViewType. Any type other than
		/// header or item gets the loader layout.
		/// </summary>
		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View v = null;
			if (viewType == View_Header) {
				v = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.EventHeader, parent, false);
				// With no posts, a header laid out as match_parent gets the parent's current pixel
				// height so it fills the list. Otherwise it wraps its content.
				if (postList.Count == 0 && v.LayoutParameters.Height == ViewGroup.LayoutParams.MatchParent) {
					v.LayoutParameters.Height = parent.Height;
				} else {
					v.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
				}
				return new EventHeaderHolder (v, activity);
			}
			if (viewType == View_Item) {
				v = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.ActivityListItems, parent, false);

				return new ActivityListHolder (v, activity);
			} else {
				v = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.Loading, parent, false);
				return new LoaderHolder (v);
			}
		}

		/// <summary>
		/// True for the slot right after the last post. With 3 posts that is position 4, which
		/// exists only while ItemCount includes the loader.
		/// </summary>
		public bool isfooter (int position)
		{
			return position == postList.Count + View_Header;
		}

		/// <summary>
		/// Fills a recycled holder for its position. Header rows come from CurrEvent, and post rows
		/// come from postList at position minus one. Every branch catches its own exceptions, so
		/// one failing row does not stop the others from binding.
		/// </summary>
		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			if (holder is EventHeaderHolder) {
				try {
					var Holder = (EventHeaderHolder)holder;
					// The large banner image is requested whenever a URL exists. The BannerType
					// switch below can still hide or reload it.
					if (CurrEvent != null && !String.IsNullOrEmpty (CurrEvent.BannerUrl)) {
						Utils.SetRemoteImage (Holder.img_Banner, CurrEvent.BannerUrl, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.backgrounddefault), Utils.ThumbnailSize.Large);
					}
					// The empty-state panel is shown only to a registered user with no posts.
					// Anyone else, or any list with posts, hides it.
					if (postList.Count > 0 || !SharedPreferences.Instance.IsRegisteredUser) {
						Holder.lyt_EmptyView.Visibility = ViewStates.Gone;
					} else {
						Holder.lyt_EmptyView.Visibility = ViewStates.Visible;
					}

					Holder.txtView_eventName.Text = CurrEvent.LocaleName; 
					// The format puts the start's month abbreviation and day, a dash, the end's
					// day, then the start's year. It assumes both dates fall in the same month and
					// year.
					Holder.txtView_eventDate.Text = String.Format ("{0:MMM dd} - {1:dd}, {2:yyyy}", CurrEvent.StartDate, CurrEvent.EndDate, CurrEvent.StartDate);
					Holder.txtView_eventDateIcon.Text = Strings.GetString ("Clock");
					Holder.txtView_eventLocationIcon.Text = Strings.GetString ("Location");

					// Each non-empty part after the city gets its own leading ", ", so the parts
					// join without stray separators when the city is present.
					if (!String.IsNullOrEmpty (CurrEvent.City) || !String.IsNullOrEmpty (CurrEvent.State) || !String.IsNullOrEmpty (CurrEvent.Country)) {
						Holder.txtView_eventLocation.Text = String.Format ("{0}{1}{2}", String.IsNullOrEmpty (CurrEvent.City) ? string.Empty : CurrEvent.City, String.IsNullOrEmpty (CurrEvent.State) ? string.Empty : ", " + CurrEvent.State, String.IsNullOrEmpty (CurrEvent.Country) ? string.Empty : ", " + CurrEvent.Country);
					} else {
						Holder.lyt_EventLocation.Visibility = ViewStates.Gone;
					}
					// Type 1 and unknown types take the same standard look. Type 2 shows only the
					// banner at a width-limited URL. Type 3 shows a blurred banner under a
					// visible, transparent-background title.
					switch (CurrEvent.BannerType) {
					case 1://Standard
						Holder.img_Banner.Visibility = ViewStates.Gone;
						Holder.txtView_eventName.Text = CurrEvent.LocaleName;
						Holder.txtView_eventName.SetBackgroundColor (Color.Black);
						Holder.txtView_eventName.SetTextColor (Utils.EventForegroundColor);
						Holder.lyt_img.SetBackgroundColor (Utils.EventBackgroundColor);
						Holder.txtView_eventName.Alpha = 0.5f;
						break;
					case 2://FullBanner
						Holder.txtView_eventName.Text = string.Empty;
						Holder.txtView_eventName.Visibility = ViewStates.Invisible;
						if (!String.IsNullOrEmpty (CurrEvent.BannerUrl)) { 
							Holder.img_Banner.Visibility = ViewStates.Visible;
							Utils.SetRemoteImage (Holder.img_Banner, CurrEvent.BannerUrl + "?w=400", false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.backgrounddefault));
						} else {
							Holder.img_Banner.Visibility = ViewStates.Gone;
						}


						break;
					case 3://Blur
						if (!String.IsNullOrEmpty (CurrEvent.BannerUrl)) { 
							// The value 20 is passed through to Utils.SetBlurImage unchanged.
							Utils.SetBlurImage (activity, Holder.img_Banner, CurrEvent.BannerUrl, 20);
							Holder.img_Banner.Visibility = ViewStates.Visible;
						} else {
							Holder.img_Banner.Visibility = ViewStates.Gone;
						}
						Holder.txtView_eventName.SetBackgroundColor (Color.Transparent);
						Holder.txtView_eventName.Visibility = ViewStates.Visible;
						Holder.txtView_eventName.SetTextSize (ComplexUnitType.Sp, 18);
						Holder.txtView_eventName.Alpha = 1f;
						Holder.txtView_eventName.SetTextColor (Utils.TopNavBarForegroundColor);
						Holder.lyt_img.SetBackgroundColor (Utils.EventBackgroundColor);
						break;
					default://Standard
						Holder.img_Banner.Visibility = ViewStates.Gone;
						Holder.txtView_eventName.Text = CurrEvent.LocaleName;
						Holder.txtView_eventName.SetBackgroundColor (Color.Black);
						Holder.txtView_eventName.SetTextColor (Utils.EventForegroundColor);
						Holder.lyt_img.SetBackgroundColor (Utils.EventBackgroundColor);
						Holder.txtView_eventName.Alpha = 0.5f;
						break;
					}
					Holder.lyt_createProfile.Tag = position;
					// Removing before adding keeps exactly one handler on a recycled view, however
					// many times it is rebound.
					Holder.lyt_createProfile.Click -= LytCreateProfile_Click;
					Holder.lyt_createProfile.Click += LytCreateProfile_Click;
				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "BindViewHolder-->EventHeaderHolder", e);
				}
			} else if (holder is ActivityListHolder) {
				try {
					var Holder = holder as ActivityListHolder;
					// Converts the adapter position into a post index. For example, adapter
					// position 1 becomes postList[0]. The index is then used for the lookup, the
					// audio check, and every tag below.
					position = position - 1;
					var item = postList [(position)];
					Console.Error.WriteLine ("commands-->{0}", item.Commands);
					// Commands may be null, and in that case both counters keep whatever clickable
					// state the view already has.
					if (item.Commands != null && !item.Commands.CanLike) {
						Holder.lytLikeCount.Clickable = false;
					}
					if (item.Commands != null && !item.Commands.CanComment) {
						Holder.lytCommentCount.Clickable = false;
					}
					// Without an author, the avatar, name and designation views keep the values
					// from whatever post this holder showed last.
					if (item.By != null) {
						if (!string.IsNullOrEmpty (item.By.ImagePath)) {
							Holder.userDp.Visibility = ViewStates.Visible;
							Utils.SetRemoteImage (Holder.userDp, item.By.ImagePath, true, true, ContextCompat.GetDrawable (activity, Resource.Drawable.backgrounddefault));
						} else {
							Utils.SetLocalImage (activity, Resource.Drawable.follow, Holder.userDp);
						}
						Holder.NameTxt.Text = string.Format ("{0} {1}", item.By.LocaleFirstName, item.By.LocaleLastName);
						if (!string.IsNullOrEmpty (item.By.LocalePosition) || !string.IsNullOrEmpty (item.By.LocaleCompany)) {
							Holder.UserDesigTxt.Text = string.Format ("{0}{1}", item.By.LocalePosition, " At " + item.By.LocaleCompany);
							Holder.UserDesigTxt.Visibility = ViewStates.Visible;
						} else {
							Holder.UserDesigTxt.Visibility = ViewStates.Gone;
						}

					}

					// Converts the update time to local time before producing the relative label.
					Holder.CommentTimeTxt.Text = Utility.GetRelativeTime (item.UpdatedDate.ToLocalTime ());

					if (!String.IsNullOrEmpty (item.Desc)) {
						Holder.CommentTxt.Text = item.Desc;  
						Holder.CommentTxt.Visibility = ViewStates.Visible;
					} else {
						Holder.CommentTxt.Visibility = ViewStates.Gone;
					}

					//for audio
					if (item.Audios != null && item.Audios.Count > 0) {
						Holder.lytAudio.Visibility = ViewStates.Visible;
						Holder.txtStartTime.Text = "00:00";
						Holder.txtStopTime.Text = "00:00";
						Holder.progressBar.SecondaryProgress = 0;
						Holder.progressBar.Progress = 0;
						// Each rebind of the active row calls playAudio again, which releases the
						// current player and starts the first audio clip over from the beginning
						// in a new one.
						if (currentPos == position) {
							Holder.txtPlayIcon.Text = Strings.GetString ("Pause");
							playAudio (item.Audios [0], Holder);
						} else {
							Holder.txtPlayIcon.Text = Strings.GetString ("Play");
							// Another audio row stops the shared player and its clock only when no
							// row is active (its play tapped again); a bound row never owns the track.
							if (currentPos == -1 && mediaPlayer != null && mediaPlayer.IsPlaying) {
								mediaPlayer.Stop ();
								update_timer.Stop ();
								mediaPlayer.Release ();
								mediaPlayer = null;
							}
						}
					} else {
						Holder.lytAudio.Visibility = ViewStates.Gone;
					}

					//for video
					if (item.VideoList != null && item.VideoList.Count > 0) {
						Console.Error.WriteLine ("video thumbnail -->{0}", "http://api.postmedia.example/images/" + item.VideoList [0].VideoThumbnail);
						Utils.SetRemoteImage (Holder.videoThumbnail, "http://api.postmedia.example/images/" + item.VideoList [0].VideoThumbnail, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.backgrounddefault),Utils.ThumbnailSize.XMedium);
						// Setting the video area's height to the screen width in pixels makes it
						// roughly square across a full-width row.
						Holder.lytVideo.LayoutParameters.Height = activity.Resources.DisplayMetrics.WidthPixels;
						Holder.lytVideo.Visibility = ViewStates.Visible;
					} else {
						Holder.lytVideo.Visibility = ViewStates.Gone;
					}
					//for image
					Holder.lnlImage.Background = null;
					Holder.imgPostTop.Visibility = ViewStates.Gone;
					Holder.imgPostBottom.Visibility = ViewStates.Gone;
					Holder.imgPostLeft.Visibility = ViewStates.Gone;
					Holder.imgPostRight.Visibility = ViewStates.Gone;
					if (item.Images != null && item.Images.Count > 0) {
						Console.Error.WriteLine ("images count-->{0}", item.Images.Count + " ,path--> " + item.Images [0]);
						Holder.lnlImage.Visibility = ViewStates.Visible;
						// One image shows alone. Two or more turn on the grid background and the
						// four surrounding image views, but only the first image is loaded here.
						if (item.Images.Count == 1) {
							Holder.lnlImage.Background = null;
							Holder.imgPostTop.Visibility = ViewStates.Gone;
							Holder.imgPostBottom.Visibility = ViewStates.Gone;
							Holder.imgPostLeft.Visibility = ViewStates.Gone;
							Holder.imgPostRight.Visibility = ViewStates.Gone;
						} else {
							Holder.lnlImage.Background = ContextCompat.GetDrawable (activity, Resource.Drawable.gridlayout);
							Holder.imgPostTop.Visibility = ViewStates.Visible;
							Holder.imgPostBottom.Visibility = ViewStates.Visible;
							Holder.imgPostLeft.Visibility = ViewStates.Visible;
							Holder.imgPostRight.Visibility = ViewStates.Visible;
						}
						var imgPath = item.Images [0];
						// Paths without "http" are treated as relative and prefixed with the media
						// host. Full URLs are used as they are.
						if (!imgPath.Contains ("http")) {
							imgPath = String.Format ("{0}{1}", "http://api.postmedia.example/images/", imgPath);
						}
						// The main image is square at the screen width, like the video area.
						Holder.imgPost.LayoutParameters.Height = activity.Resources.DisplayMetrics.WidthPixels;
						Utils.SetRemoteImage (Holder.imgPost, imgPath, false, true, ContextCompat.GetDrawable (activity, Resource.Drawable.backgrounddefault),Utils.ThumbnailSize.Medium);
					} else {
						Holder.lnlImage.Visibility = ViewStates.Gone;
					}



					Holder.txtViewLikeCount.Text = item.LikeCount.ToString ();
					Holder.txtViewCommentCount.Text = item.CommentCount.ToString ();

					// Both states use the same drawable. The tint and the Selected flag carry the
					// liked state, and likePost_Click sends the opposite of Selected to the
					// service.
					if (item.IsLike == true) {
						Holder.imgViewLikeImg.Selected = true;
						Utils.SetLocalImage (activity, Resource.Drawable.tab_ets_actv, Holder.imgViewLikeImg);
						Holder.imgViewLikeImg.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					} else {
						Holder.imgViewLikeImg.Selected = false;
						Utils.SetLocalImage (activity, Resource.Drawable.tab_ets_actv, Holder.imgViewLikeImg);
						Holder.imgViewLikeImg.ClearColorFilter ();
					}
					// The like handlers read this post index from the holder, because their views
					// are tagged with the holder rather than an int.
					Holder.itemPosition = position;

					Holder.lytCommentCount.Tag = position;
					Holder.lytCommentCount.Click -= lytCommentCount_Click;
					Holder.lytCommentCount.Click += lytCommentCount_Click;

					// The like icon and the like counter carry the holder itself. All other views
					// carry the post index.
					Holder.imgViewLikeImg.Tag = holder;
					Holder.imgViewLikeImg.Click -= likePost_Click;
					Holder.imgViewLikeImg.Click += likePost_Click;

					Holder.lytLikeCount.Tag = holder;
					Holder.lytLikeCount.Click -= lytLikeCount_Click;
					Holder.lytLikeCount.Click += lytLikeCount_Click;

					Holder.txtPlayIcon.Tag = position;
					Holder.txtPlayIcon.Click -= txtPlayIcon_Click;
					Holder.txtPlayIcon.Click += txtPlayIcon_Click;

					Holder.imgMoreImage.Tag = position;
					Holder.imgMoreImage.Click -= imgMoreImage_Click;
					Holder.imgMoreImage.Click += imgMoreImage_Click;

					Holder.lytPlayVideo.Tag = position;
					Holder.lytPlayVideo.Click -= PlayVideo;
					Holder.lytPlayVideo.Click += PlayVideo;

					Holder.lytProfile.Tag = position;
					Holder.lytProfile.Click -= ProfileClick;
					Holder.lytProfile.Click += ProfileClick;

					Holder.lytPost.Tag = position;
					Holder.lytPost.Click -= LytPostDetailClick;
					Holder.lytPost.Click += LytPostDetailClick;
				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "BindViewHolder-->ActivityListHolder", e);
				}
			} else {
				// Loader rows only need the spinner layout made visible. Any failure here is
				// ignored.
				try {
					var Holder = holder as LoaderHolder;
					Holder.lyt_loader.Visibility = ViewStates.Visible;
				} catch (Exception) {
				}
			}
		}

		/// <summary>
		/// Opens the post detail screen for the post whose index is stored in the tapped layout's
		/// tag, passing only its Id.
		/// </summary>
		void LytPostDetailClick (object sender, EventArgs e)
		{
			try {
				var layout = (LinearLayout)sender;
				var pos = (int)layout.Tag;
				var intent = new Intent (activity, typeof(ActivityPostDetailActivity));
				intent.PutExtra ("PostId", postList [pos].Id);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LytPostDetailClick", ex);
			}
		}
		/// <summary>
		/// Sends the user to sign-up from the header's create-profile area.
		/// </summary>
		void LytCreateProfile_Click (object sender, EventArgs e)
		{
			try {
				Utils.NavigateToSignUp (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LytCreateProfile_Click", ex);
			}
		}

		/// <summary>
		/// Opens the author's profile by passing the post's strBy value. When _user is set and is
		/// the author, the tap does nothing.
		/// </summary>
		void ProfileClick (object sender, EventArgs e)
		{
			try {
				var layout = (LinearLayout)sender;
				var pos = (int)layout.Tag;
				if (_user != null && _user.UserId == postList [pos].By.UserId) {
					return;
				}
				var intent = new Intent (activity, typeof(UserProfileActivity));
				intent.PutExtra ("User", postList [pos].strBy);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "ProfileClick", ex);
			}
		}

		/// <summary>
		/// Swaps in a new list by reference and rebinds every row. ItemCount is recomputed from the
		/// new list.
		/// </summary>
		public void updateItems (List<Post> _list)
		{
			postList = _list;
			NotifyDataSetChanged ();
		}

		/// <summary>
		/// Builds a borderless overflow menu for one post. Each option is hidden when the post's
		/// Commands deny it, and its click handler checks the same permission again before acting.
		/// </summary>
		void imgMoreImage_Click (object sender, EventArgs e)
		{
			try {
				var imgButton = (ImageView)sender;
				// The image is tagged with the post index during bind, so this finds the post
				// without converting the adapter position.
				var _item = postList [(int)imgButton.Tag];

				var dialog = new Dialog (activity);
				// WindowFeatures.NoTitle is the Window.FEATURE_NO_TITLE constant.
				dialog.RequestWindowFeature ((int)WindowFeatures.NoTitle);
				// A transparent window background lets the PostOverlay layout's own shapes show
				// instead of the default dialog frame.
				dialog.Window.SetBackgroundDrawable (new ColorDrawable (Color.Transparent));
				dialog.SetContentView (Resource.Layout.PostOverlay);
				// Posts without Commands get no menu at all. The dialog is created but never
				// shown.
				if (_item.Commands != null) {
					try {
						var txtReply = dialog.FindViewById<TextView> (Resource.Id.txtReply);
						txtReply.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);

						var lytReply = dialog.FindViewById<LinearLayout> (Resource.Id.lytReply);
						if (_item.Commands != null && !_item.Commands.CanHide) {
							lytReply.Visibility = ViewStates.Gone;
						}
						// Hides the post. With no network it shows a toast and leaves the dialog
						// open. Otherwise it dismisses the dialog, awaits the service on the UI
						// thread, and on "Success" removes this exact post object from the list
						// and rebinds.
						lytReply.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanHide) {
								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.networkUnavailableMsg));
									return;
								}
								try {
									dialog.Dismiss ();
									using (PostService objPostService = new PostService()) {
										activity.RunOnUiThread (async delegate {
											response = await objPostService.HidePost (_item.Id);
											if (response.Status == "Success") {
												postList.Remove (_item);
												NotifyDataSetChanged ();
											}
											LoadingIndicator.Instance.Dismiss ();
										});
									}
								} catch (Java.Lang.Exception e) {
									Console.Error.WriteLine ("Exception in  response hide post-->" + e.Message);
								}
							}
						};

						var txtDelete = dialog.FindViewById<TextView> (Resource.Id.txtDelete);
						txtDelete.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						var lytDelete = dialog.FindViewById<LinearLayout> (Resource.Id.lytDelete);
						if (_item.Commands != null && !_item.Commands.CanDelete) {
							lytDelete.Visibility = ViewStates.Gone;
						}
						// Same flow as hide, but a loading indicator is shown before the delete
						// call and dismissed on both outcomes. A failure only logs the service's
						// error message.
						lytDelete.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanDelete) {
								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.networkUnavailableMsg));
									return;
								}
								try {
									dialog.Dismiss ();
									using (PostService objPostService = new PostService()) {
										activity.RunOnUiThread (async delegate {
											LoadingIndicator.Instance.Show (activity, activity.Resources.GetString (Resource.String.Loading));
											response = await objPostService.DeletePost (_item.Id);
											if (response.Status == "Success") {
												postList.Remove (_item);
												NotifyDataSetChanged ();
												LoadingIndicator.Instance.Dismiss ();
											} else {
												LoadingIndicator.Instance.Dismiss ();
												Console.Error.WriteLine ("Exception in deleting post-->" + response.ErrorMessage);
											}
										});
									}
								} catch (Exception e) {
									Console.Error.WriteLine ("Exception in  response deleting post-->" + e.Message);
								}
							}
						};

						var txtReport = dialog.FindViewById<TextView> (Resource.Id.txtReport);
						txtReport.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						var lytReport = dialog.FindViewById<LinearLayout> (Resource.Id.lytReport);
						if (_item.Commands != null && !_item.Commands.CanBeFlagged) {
							lytReport.Visibility = ViewStates.Gone;
						}
						// Reports the post. Success only shows a confirmation toast. The post
						// stays in the list and no rebind happens.
						lytReport.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanBeFlagged) {
								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.networkUnavailableMsg));
									return;
								}
								try {
									dialog.Dismiss ();
									using (PostService objPostService = new PostService()) {
										activity.RunOnUiThread (async delegate {
											LoadingIndicator.Instance.Show (activity, activity.Resources.GetString (Resource.String.Loading));
											response = await objPostService.ReportPost (_item.Id);
											System.Console.Error.WriteLine ("Report Post" + response.Status + response.Result);
											if (response.Status == "Success") {
												Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.reply_hided));
												LoadingIndicator.Instance.Dismiss ();
											} else {
												LoadingIndicator.Instance.Dismiss ();
												Console.Error.WriteLine ("Exception in deleting post-->" + response.ErrorMessage);
											}
										});
									}
								} catch (Exception e) {
									Console.Error.WriteLine ("Exception in  response deleting post-->" + e.Message);
								}
							}
						};

						var txtCancel = dialog.FindViewById<TextView> (Resource.Id.txtCancel);
						txtCancel.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						var lytCancel = dialog.FindViewById<LinearLayout> (Resource.Id.lytCancel);

						// Cancel only closes the dialog and performs no action.
						lytCancel.Click += delegate(object sr, EventArgs ev) {
							dialog.Dismiss ();
						};

						dialog.Show (); 

					} catch (Java.Lang.Exception ex) {

						Utility.ExceptionHandler (this.Class.Name, "Dialog Creation error->", ex);
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "imgMore_Click", ex);
			}
		}

		/// <summary>
		/// Toggles the like state of the post behind the tapped icon. With no network it returns
		/// silently. On success it replaces the list entry with the post returned by the service
		/// and rebinds.
		/// </summary>
		void likePost_Click (object sender, EventArgs e)
		{
			try {
				if (!Utils.IsNetworkAvailable) {
					return;
				}

				var imgButton = (ImageView)sender;
				ActivityListHolder Holder = (ActivityListHolder)imgButton.Tag;
				var pos = Holder.itemPosition;
				var _item = postList [pos];
				using (PostService objPostService = new PostService()) {
					// The continuation runs off the UI thread, so the list change and
					// NotifyDataSetChanged are posted to the UI thread.
					objPostService.LikePost (_item.Id, !Holder.imgViewLikeImg.Selected, true).ContinueWith (t => {
						activity.RunOnUiThread (() => {
							if (t.Result.Status == "Success") {
								_item = t.Result.Result;

								// Clearing currentPos for the liked row keeps the rebind from
								// calling playAudio and restarting that row's audio. Because
								// nothing is active afterward, the idle branch in the bind stops a
								// playing player.
								if (currentPos == pos) {
									currentPos = -1;
								}
								// The index was captured at tap time. If the list changed before
								// the reply arrives, this slot may hold a different post.
								postList [pos] = _item;
								NotifyDataSetChanged ();

							} else {
								Utils.CustomToast (activity, t.Result.ErrorMessage);
							}
						});
					});
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "likePost_Click", ex);
			}
		}

		/// <summary>
		/// Opens the likers screen for the post behind the tapped counter. With no network it
		/// returns silently.
		/// </summary>
		void lytLikeCount_Click (object sender, EventArgs e)
		{
			try {
				if (!Utils.IsNetworkAvailable) {
					return;
				}
				var layout = (LinearLayout)sender;
				ActivityListHolder Holder = (ActivityListHolder)layout.Tag;

				// currentPos is left alone: only the play icon marks the row whose audio plays.
				var _item = postList [Holder.itemPosition];
				var intent = new Intent (activity, typeof(LikersActivity));
				intent.PutExtra ("PostId", _item.Id);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BtnLike_TouchUpInside", ex);
			}
		}

		/// <summary>
		/// Passes the whole post to the comment screen as JSON, not just its Id.
		/// </summary>
		void lytCommentCount_Click (object sender, EventArgs e)
		{
			try {
				var layout = (LinearLayout)sender;
				var pos = (int)layout.Tag;
				var intent = new Intent (activity, typeof(CommentActivity));
				intent.PutExtra ("Post", JsonConvert.SerializeObject (postList [pos]));
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lytCommentCount_Click", ex);
			}
		}

		/// <summary>
		/// Tapping the active row's icon sets currentPos to -1, and tapping any other row makes
		/// that row active. The full rebind then does the work. For example, with row 2 playing,
		/// tapping row 5 rebinds row 5, which calls playAudio and releases row 2's player. Row 2
		/// rebinds showing "Play" and does not stop anything, because currentPos is not -1.
		/// </summary>
		void txtPlayIcon_Click (object sender, EventArgs e)
		{
			try {
				var txtPlay = (TextView)sender;
				var pos = (int)txtPlay.Tag;

				if (pos == currentPos) {
					currentPos = -1;
				} else {
					currentPos = pos;
				}

				NotifyDataSetChanged ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "txtPlayIcon_Click", ex);
			}
		}


		/// <summary>
		/// Replaces any existing player and timer with new ones for the given clip path on the
		/// media host. The Prepared handler, the timer and the Completion handler all write to the
		/// holder captured here.
		/// </summary>
		private void playAudio (string strPath,ActivityListHolder holder)
		{
			try {
				// Releasing the old player before creating the new one leaves only one clip
				// playing at a time, even across rows.
				if (mediaPlayer != null) {
					mediaPlayer.Release ();
					mediaPlayer = null;
					update_timer.Stop ();
				}
				mediaPlayer = new MediaPlayer ();
				// Reset puts the new player into its idle state before the data source is set.
				mediaPlayer.Reset ();
				mediaPlayer.SetDataSource (activity, global::Android.Net.Uri.Parse ("http://api.postmedia.example/images/" + strPath));
				// Prepared off the UI thread; the Prepared handler below starts it once ready.
				mediaPlayer.PrepareAsync ();
				holder.progressBar.SecondaryProgress = 0;
				// The icon switches to "Pause" immediately, before preparation completes.
				holder.txtPlayIcon.Text = Strings.GetString ("Pause");

				mediaPlayer.Prepared += delegate {
					
					String answer = null;
					activity.RunOnUiThread (delegate {
						TimeSpan t;
						// Duration is in milliseconds. For example, 75000 gives "01:15", and
						// 3725000 gives "01:02:05", because an hour field is added only when hours
						// are above zero.
						t = TimeSpan.FromMilliseconds (mediaPlayer.Duration);
						if (t.Hours > 0) {
							answer = String.Format ("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
						} else {
							answer = String.Format ("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
						}
					});

					holder.progressBar.SecondaryProgress = mediaPlayer.Duration;
					// The progress bar's maximum is set to the duration in milliseconds, so the
					// timer can write CurrentPosition into it directly.
					holder.progressBar.Max = mediaPlayer.Duration;
					holder.txtStopTime.Text = answer;
					mediaPlayer.Start ();

				};

				// The interval is set to 1000 below, so the clock and progress update once per
				// second; Duration is read only once the player is prepared.
				update_timer = new System.Timers.Timer ();
				// Elapsed fires on a thread-pool thread, so reading the player and updating the
				// views is posted to the UI thread.
				update_timer.Elapsed += delegate {
					
					activity.RunOnUiThread (delegate {
						// A tick queued before the player was released finds none.
						if (mediaPlayer == null)
							return;
						// Uses the same mm:ss or hh:mm:ss format as the total-duration label.
						TimeSpan t = TimeSpan.FromMilliseconds (mediaPlayer.CurrentPosition);
						string answer;
						if (t.Hours > 0) {
							answer = String.Format ("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
						} else {
							answer = String.Format ("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
						}

						holder.txtStartTime.Text = answer;
						holder.progressBar.Progress = mediaPlayer.CurrentPosition;
					});

				};
				update_timer.Interval = 1000;
				update_timer.Enabled = true;
				update_timer.Start ();
				holder.progressBar.Progress = 0;

				mediaPlayer.Completion += delegate {
					// No row is active once the clip has ended and its player is released, so its
					// next play tap starts it in a new one.
					currentPos = -1;
					update_timer.Stop ();
					mediaPlayer.Release ();
					mediaPlayer = null;
					holder.txtPlayIcon.Text = Strings.GetString ("Play");
				};

			} catch (Exception e) {
				Console.WriteLine ("Media Player Exception" + e.Message);
			}
		}

		/// <summary>
		/// Opens the video player with the first video's URL. If that entry is null, it shows a
		/// "not available" alert instead.
		/// </summary>
		void PlayVideo (object sender, EventArgs e)
		{
			try {
				var layout = (RelativeLayout)sender;
				var _item = postList [(int)layout.Tag];
				if (_item.VideoList [0] != null) {
					var intent = new Intent (activity, typeof(PostVideoPlayerActivity));
					intent.PutExtra ("VideoUri", _item.VideoList [0].VideoUrl);
					activity.StartActivity (intent);
				} else {
					Utils.ShowAlert (activity, string.Empty, activity.Resources.GetString (Resource.String.videoNotAvailable), string.Empty, null, activity.Resources.GetString (Resource.String.ok));
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "PlayVideo", ex);
			}
		}

		/// <summary>
		/// Holder for the trailing loading row. It only exposes the spinner container.
		/// </summary>
		private class LoaderHolder: RecyclerView.ViewHolder
		{
			public LoaderHolder (View v) : base (v)
			{
				lyt_loader = v.FindViewById<LinearLayout> (Resource.Id.lyt_loader);
			}

			public LinearLayout lyt_loader { get; set; }

		}

		/// <summary>
		/// View references for one post row. Fonts and colors are applied once here when the holder
		/// is created, and per-post content is set in OnBindViewHolder.
		/// </summary>
		private class ActivityListHolder : RecyclerView.ViewHolder
		{
			
			public LinearLayout lytPost { get; set; }

			public ImageView userDp { get; set; }

			public TextView NameTxt { get; set; }

			public TextView UserDesigTxt { get; set; }

			public TextView CommentTimeTxt { get; set; }

			public TextView CommentTxt { get; set; }

			public ImageView imgPost { get; set; }


			public LinearLayout lytLikeCount { get; set; }

			public TextView txtViewLikeCount { get; set; }

			public ImageView imgViewLikeImg { get; set; }

			public LinearLayout lytCommentCount { get; set; }

			public TextView txtViewCommentCount { get; set; }

			public RelativeLayout lytMore { get; set; }

			public ImageView imgMoreImage { get; set; }

			public LinearLayout lytAudio { get; set; }

			public TextView txtPlayIcon { get; set; }

			public ProgressBar progressBar { get; set; }

			public TextView txtFileName { get; set; }

			public TextView txtStartTime { get; set; }

			public TextView txtStopTime { get; set; }

			public LinearLayout lytProfile { get; set; }

			public RelativeLayout lytVideo { get; set; }

			public ImageView videoThumbnail { get; set; }

			public RelativeLayout lytPlayVideo { get; set; }

			public LinearLayout lnlImage { get; set; }

			public ImageView imgPostTop { get; set; }

			public ImageView imgPostBottom { get; set; }

			public ImageView imgPostLeft { get; set; }

			public ImageView imgPostRight { get; set; }

			/// <summary>
			/// Index in postList of the post last bound to this holder. The like handlers use it
			/// instead of a view tag.
			/// </summary>
			public int itemPosition;


			/// <summary>
			/// A missing view or font makes the constructor stop at that point. The error is
			/// logged, and every later reference stays null.
			/// </summary>
			public ActivityListHolder (View v, Activity activity) : base (v)
			{
				try {
					lytPost = v.FindViewById<LinearLayout> (Resource.Id.lytPost);
					userDp = v.FindViewById<ImageView> (Resource.Id.userDp);
					NameTxt = v.FindViewById<TextView> (Resource.Id.NameTxt);
					NameTxt.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);

					UserDesigTxt = v.FindViewById<TextView> (Resource.Id.UserDesigTxt);
					UserDesigTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					UserDesigTxt.SetTextColor (activity.Resources.GetColor (Resource.Color.agenda_speaker));

					CommentTimeTxt = v.FindViewById<TextView> (Resource.Id.CommentTimeTxt);
					CommentTimeTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					CommentTimeTxt.SetTextColor (activity.Resources.GetColor (Resource.Color.agenda_speaker));

					lytProfile = v.FindViewById<LinearLayout> (Resource.Id.lytProfile); 
					CommentTxt = v.FindViewById<TextView> (Resource.Id.CommentTxt);
					CommentTxt.SetLinkTextColor (Utils.TopNavBackgroundColor);
					CommentTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					CommentTxt.SetTextColor (activity.Resources.GetColor (Resource.Color.postComment));
					imgPost = v.FindViewById<ImageView> (Resource.Id.imgPost);

					lytLikeCount = v.FindViewById<LinearLayout> (Resource.Id.lytLikeCount);
					imgViewLikeImg = v.FindViewById<ImageView> (Resource.Id.imgViewLikeImg);

					txtViewLikeCount = v.FindViewById<TextView> (Resource.Id.txtViewLikeCount);
					lytMore = v.FindViewById<RelativeLayout> (Resource.Id.lytMore); 
					imgMoreImage = v.FindViewById<ImageView> (Resource.Id.imgMoreImage);

					lytCommentCount = v.FindViewById<LinearLayout> (Resource.Id.lytCommentCount);
					txtViewCommentCount = v.FindViewById<TextView> (Resource.Id.txtViewCommentCount);

					lytAudio = v.FindViewById<LinearLayout> (Resource.Id.lytAudio);
					txtStartTime = v.FindViewById<TextView> (Resource.Id.txtStartTime);
					txtStartTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);

					txtStopTime = v.FindViewById<TextView> (Resource.Id.txtStopTime);
					txtStopTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);

					txtPlayIcon = v.FindViewById<TextView> (Resource.Id.txtPlayIcon);
					// The play icon uses the FontAwesome face, so its text from Strings.GetString
					// ("Play"/"Pause") draws as an icon glyph.
					txtPlayIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);

					progressBar = v.FindViewById<ProgressBar> (Resource.Id.progressBar);
					lytVideo = v.FindViewById<RelativeLayout> (Resource.Id.lytVideo);
					videoThumbnail = v.FindViewById<ImageView> (Resource.Id.videoThumbnail);
					lytPlayVideo = v.FindViewById<RelativeLayout>(Resource.Id.lytPlayVideo);

					lnlImage = v.FindViewById<LinearLayout>(Resource.Id.lnlImage);
					imgPostTop = v.FindViewById<ImageView> (Resource.Id.imgPostTop);
					imgPostLeft = v.FindViewById<ImageView> (Resource.Id.imgPostLeft);
					imgPostBottom = v.FindViewById<ImageView> (Resource.Id.imgPostBottom);
					imgPostRight = v.FindViewById<ImageView> (Resource.Id.imgPostRight);
				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "ActivityListHolder", e);
				}
			}
		}

		/// <summary>
		/// View references for the event header row. Its sizes and create-profile styling depend on
		/// screen size and registration state at creation time.
		/// </summary>
		private class EventHeaderHolder : RecyclerView.ViewHolder
		{

			public ImageView img_Banner{ get; set; }

			public TextView txtView_eventName { get; set; }

			public LinearLayout lyt_EventDate { get; set; }

			public TextView txtView_eventDateIcon { get; set; }

			public TextView txtView_eventDate { get; set; }

			public LinearLayout lyt_EventLocation { get; set; }

			public TextView txtView_eventLocationIcon { get; set; }

			public TextView txtView_eventLocation { get; set; }

			public RelativeLayout lyt_createProfile { get; set; }

			public ImageView img_add_user_icon { get; set; }

			public TextView txtView_tapToCreateProfile { get; set; }

			public TextView txtView_share { get; set; }

			public LinearLayout lyt_EmptyView { get; set; }

			public TextView txt_EmptyView { get; set; }

			public ImageView imgHeader { get; set; }

			public ImageView imgAddPost { get; set; }

			public ImageView imgArrow { get; set; }

			public LinearLayout lyt_Profile { get; set; }

			public LinearLayout lyt_Header { get; set; }

			public RelativeLayout lyt_img { get; set; }

			/// <summary>
			/// Sizes and styles the header once. It requires activity to be a MainActivity with a
			/// toolbar, because the empty view's height depends on that toolbar.
			/// </summary>
			public EventHeaderHolder (View v, Activity activity) : base (v)
			{
				try {
					img_add_user_icon = v.FindViewById<ImageView> (Resource.Id.img_add_user_icon);
					img_Banner = v.FindViewById<ImageView> (Resource.Id.img_Banner);
					lyt_createProfile = v.FindViewById<RelativeLayout> (Resource.Id.lyt_createProfile);
					lyt_Profile = v.FindViewById<LinearLayout> (Resource.Id.lyt_Profile);
					lyt_EventDate = v.FindViewById<LinearLayout> (Resource.Id.lyt_EventDate);
					txtView_eventDate = v.FindViewById<TextView> (Resource.Id.txtView_eventDate);
					txtView_eventDateIcon = v.FindViewById<TextView> (Resource.Id.txtView_eventDateIcon);
					lyt_EventLocation = v.FindViewById<LinearLayout> (Resource.Id.lyt_EventLocation);
					txtView_eventLocation = v.FindViewById<TextView> (Resource.Id.txtView_eventLocation);
					txtView_eventLocationIcon = v.FindViewById<TextView> (Resource.Id.txtView_eventLocationIcon);
					txtView_eventName = v.FindViewById<TextView> (Resource.Id.txtView_eventName);
					txtView_share = v.FindViewById<TextView> (Resource.Id.txtView_share);
					txtView_tapToCreateProfile = v.FindViewById<TextView> (Resource.Id.txtView_tapToCreateProfile);
					lyt_EmptyView = v.FindViewById<LinearLayout> (Resource.Id.lyt_EmptyView);
					txt_EmptyView = v.FindViewById<TextView> (Resource.Id.txt_EmptyView);
					lyt_Header = v.FindViewById<LinearLayout> (Resource.Id.lyt_Header);
					lyt_img = v.FindViewById<RelativeLayout> (Resource.Id.lyt_img);
					imgHeader = v.FindViewById<ImageView> (Resource.Id.imgHeader);
					imgAddPost = v.FindViewById<ImageView> (Resource.Id.imgAddPost);
					imgArrow = v.FindViewById<ImageView> (Resource.Id.imgArrow);
					imgAddPost.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					imgArrow.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);

					txtView_tapToCreateProfile.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					txtView_eventDate.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					txtView_eventDateIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					txtView_eventLocation.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					txtView_eventLocationIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					txtView_eventName.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Bold);
					txtView_share.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					txt_EmptyView.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);

					txtView_eventName.SetTextColor (Color.White);
					img_add_user_icon.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					txtView_eventDateIcon.SetTextColor (Utils.TopNavBackgroundColor);
					txtView_eventLocationIcon.SetTextColor (Utils.TopNavBackgroundColor);

					txtView_tapToCreateProfile.SetTextColor (Utils.TopNavBackgroundColor);
					txtView_eventDate.SetTextColor (activity.Resources.GetColor (Resource.Color.event_details));
					txtView_eventLocation.SetTextColor (activity.Resources.GetColor (Resource.Color.event_details));
					txt_EmptyView.SetTextColor (activity.Resources.GetColor (Resource.Color.empty_activity_comments_txt));
					var emptyviewParams = lyt_EmptyView.LayoutParameters;
					var systemBar = (activity as MainActivity).toolbar;
					// Sets the empty panel to half the system height minus the toolbar height.
					emptyviewParams.Height = (Utils.getSystemHeight (activity) / 2)-systemBar.Height;

					var imageBannerParams = lyt_img.LayoutParameters;
					// Gives the banner container a 2:1 width-to-height shape by setting its height
					// to half the screen width.
					imageBannerParams.Height = Utils.getSystemWidth (activity) / 2;

					// The create-profile area is styled and shown only to unregistered users.
					// Registered users have it hidden. This is decided once, when the holder is
					// created.
					if (!SharedPreferences.Instance.IsRegisteredUser) {
						GradientDrawable stateShape = (GradientDrawable)lyt_createProfile.Background.Current;
						stateShape.SetStroke (3, Utils.TopNavBackgroundColor);
						var stateDraw = (StateListDrawable)lyt_createProfile.Background;
						var container = (DrawableContainer.DrawableContainerState)stateDraw.GetConstantState ();
						var currentDrawables = container.GetChildren ();
						// Mutate gives this drawable its own state, so the tint and stroke do not
						// spread to other views that share the same background resource.
						var selectedShape = (GradientDrawable)currentDrawables [0].Mutate ();
						selectedShape.SetColorFilter (Utils.TopNavBackgroundColorAlpha, PorterDuff.Mode.SrcIn);
						selectedShape.SetStroke (3, Utils.TopNavBackgroundColor);
						lyt_Profile.Visibility = ViewStates.Visible;
					} else {
						lyt_Profile.Visibility = ViewStates.Gone;
					}
				} catch (Exception e) {
					Utility.ExceptionHandler (this.Class.Name, "EventHeaderHolder", e);
				}
			}
		}
	}
}
