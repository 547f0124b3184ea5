/*
 * Feeds a RecyclerView on a user profile screen with an optional follow/message header row, one
 * row per post in postList, and a loading footer while the host UserProfileActivity reports
 * loadComplete as false. ItemCount, GetItemViewType and isfooter together map adapter positions to
 * these rows. OnBindViewHolder shifts item positions down by one when the header shows, so every
 * tag and itemPosition holds a postList index. Click handlers read those indexes back, call post,
 * like or follow services, and on success change postList or _user and call NotifyDataSetChanged
 * to rebind. Audio is shared state: currentPos marks the one postList index whose clip plays, and
 * binding that row makes playAudio replace the single mediaPlayer and its update_timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Text.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;

using Square.Picasso;

namespace CalvaZo.Android
{
	/// <summary>
	/// Expects activity to be a UserProfileActivity: ItemCount reads its loadComplete flag and
	/// FollowHolder reads its feedList, appbarLayout and toolbar through direct casts, which throw
	/// InvalidCastException for any other host.
	/// </summary>
	public class UserProfileRecyclerAdapter : RecyclerView.Adapter
	{
		public Activity activity;
		/// <summary>
		/// View_Header (1) and View_Loader (2) serve both as view-type ids and, in ItemCount, as
		/// the number of extra rows added: one for a header or a footer alone, two for a header
		/// plus a footer.
		/// </summary>
		int View_Header = 1, View_Loader = 2;
		/// <summary>
		/// Held by reference; UpdateItem swaps it, and the hide, delete and like handlers change it
		/// in place before rebinding.
		/// </summary>
		public List<Post> postList;
		/// <summary>
		/// A single player shared by every row. playAudio releases any previous instance before
		/// creating a new one, and Completion, or a rebind with currentPos at -1, releases it and
		/// sets it to null.
		/// </summary>
		public MediaPlayer mediaPlayer;
		/// <summary>
		/// currentPos is the postList index (not the adapter position) of the row whose audio
		/// should play, or -1 when none does. update_timer drives the progress display for that
		/// player, and response keeps the last delete or report result.
		/// </summary>
		int currentPos = -1; Timer update_timer; JResponse response;
		/// <summary>
		/// When true there is no header row at position 0, so adapter positions equal postList
		/// indexes.
		/// </summary>
		bool HeaderHide;
		/// <summary>
		/// View_Item is never assigned, so item rows use view type 0; clickMessage and clickFollow
		/// also stay 0 and only fill the header buttons' Tag.
		/// </summary>
		By _user; int View_Item; int clickMessage; int clickFollow;

		/// <summary>
		/// Stores the list by reference rather than copying it, so later changes the caller makes
		/// to it appear on the next rebind.
		/// </summary>
		public UserProfileRecyclerAdapter (Activity activity, List<Post> listPost,By user,bool HeaderHide,bool LoaderHide)
		{
			postList = listPost;
			this.activity = activity;
			this.HeaderHide = HeaderHide;
			_user = user;
		}
		/// <summary>
		/// Any viewType other than View_Header and View_Item, View_Loader included, inflates the
		/// loader footer.
		/// </summary>
		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			View itemView = null;
			if (viewType == View_Header) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.LytFollowHeader, parent, false);
				// With no posts and a match_parent header layout, the header takes half the
				// RecyclerView's current height (a 1600 px parent gives 800 px); otherwise it
				// wraps its content.
				if (postList.Count == 0 && itemView.LayoutParameters.Height == ViewGroup.LayoutParams.MatchParent) {
					itemView.LayoutParameters.Height = parent.Height / 2;
				} else {
					itemView.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
				}
				return new FollowHolder (itemView, activity);
			} else if (viewType == View_Item) {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.LytActivity, parent, false);
				return new ActivityListHolder (itemView, activity);
			} else {
				itemView = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.LytLoader, parent, false);
				return new LoaderHolder (itemView);
			}
		}

		/// <summary>
		/// Worked through for 5 posts: header shown and still loading gives 7 rows (header, 5
		/// posts, footer); header shown and loaded gives 6; header hidden and loaded gives 5;
		/// header hidden and loading gives 6 (posts plus footer). With no posts the count is 1, a
		/// lone header row, whatever HeaderHide and loadComplete say.
		/// </summary>
		public override int ItemCount {
			get {
				if (postList.Count != 0 && !HeaderHide && !((UserProfileActivity)activity).loadComplete) {
					return postList.Count + View_Loader;
				} else if (postList.Count != 0 && !HeaderHide && ((UserProfileActivity)activity).loadComplete) {
					return postList.Count + View_Header;
				} else if (postList.Count != 0 && HeaderHide && ((UserProfileActivity)activity).loadComplete) {
					return postList.Count;
				} else if (postList.Count != 0 && HeaderHide && !((UserProfileActivity)activity).loadComplete) {
					return postList.Count + View_Header;
				} else {
					return View_Header;
				}
			}
		}
		/// <summary>
		/// The footer test comes first, so the last row is the loader only when ItemCount added
		/// one; once loading is complete, isfooter's target position lies one past the end.
		/// Position 0 is the header unless HeaderHide is set. With posts present every other
		/// position is an item, and with no posts the sole row is a header.
		/// </summary>
		public override int GetItemViewType (int position)
		{
			if (postList.Count != 0 && isfooter (position)) {
				return View_Loader;
			} else if (!HeaderHide && position == 0) {
				return View_Header;
			} else if (postList.Count != 0 && (HeaderHide || position != 0)) {
				return View_Item;
			} else if (postList.Count == 0) {
				return View_Header;
			}
			return 3;
		}
		/// <summary>
		/// Branches on the holder's runtime type rather than on the position. Each branch catches
		/// and reports its own exceptions, so a failure leaves that row partly bound without
		/// stopping the rest of the list.
		/// </summary>
		public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
		{
			if (holder is FollowHolder) {
				try {
					FollowHolder follow_holder = (FollowHolder)holder;
					// The follow label and icon come from _user.IsFollowing, which lytFollow_Click
					// flips after a successful call and before rebinding.
					if (_user.IsFollowing) {
						follow_holder.txtUserFollow.Text = activity.Resources.GetString (Resource.String.EventProfileActivity_FollowingText);
						Utils.SetLocalImage (activity, Resource.Drawable.ic_checked, follow_holder.imgFollow);
						follow_holder.imgFollow.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					} else {
						Utils.SetLocalImage (activity, Resource.Drawable.ic_unchecked, follow_holder.imgFollow);
						follow_holder.imgFollow.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
						follow_holder.txtUserFollow.Text = activity.Resources.GetString (Resource.String.EventProfileActivityFollowsText);
					}
					// Four layouts. An empty list with the header hidden shows the follow block
					// and the empty view but hides the follow/message buttons. Header hidden with
					// posts hides the follow block. Posts with the header shown hide only the
					// empty view. No posts with the header shown shows all three.
					if (postList.Count == 0 && HeaderHide) {
						follow_holder.lytFollow.Visibility = ViewStates.Visible;
						follow_holder.lytFollowOrMsg.Visibility = ViewStates.Gone;
						follow_holder.lytEmptyView.Visibility = ViewStates.Visible;
					} else if (postList != null && HeaderHide) {
						follow_holder.lytFollow.Visibility = ViewStates.Gone;
					} else if (postList.Count > 0 && !HeaderHide) {
						follow_holder.lytFollow.Visibility = ViewStates.Visible;
						follow_holder.lytEmptyView.Visibility = ViewStates.Gone;
					} else {
						follow_holder.lytFollow.Visibility = ViewStates.Visible;
						follow_holder.lytFollowOrMsg.Visibility = ViewStates.Visible;
						follow_holder.lytEmptyView.Visibility = ViewStates.Visible;
					}
					// Handlers are removed before being added because a recycled holder keeps its
					// earlier subscriptions; without the -= each rebind would add another handler,
					// and one tap would run it several times.
					follow_holder.lyt_Follow.Tag = clickFollow;
					follow_holder.lyt_Follow.Click -= lytFollow_Click;
					follow_holder.lyt_Follow.Click += lytFollow_Click;
					follow_holder.lyt_Message.Tag = clickMessage;
					follow_holder.lyt_Message.Click -= lytMessage_Click;
					follow_holder.lyt_Message.Click += lytMessage_Click;
				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "BindViewHolder-->FollowHolder", ex);
				}
			} else if (holder is ActivityListHolder) {
				try {
					// Converts the adapter position to a postList index: with the header at
					// position 0, adapter position 3 is postList[2]. Every tag and itemPosition
					// set below holds this shifted index, and the click handlers index postList
					// with it directly.
					if (!HeaderHide) {
						position = position - 1;
					}
					ActivityListHolder h = (ActivityListHolder)holder;
					Post item = postList [position];
					Console.Error.WriteLine ("commands-->{0}", item.Commands);
					// Clickable is set to false only when Commands forbids the action; a null
					// Commands leaves Clickable as it is.
					if (item.Commands != null && !item.Commands.CanLike) {
						h.lytLikeCount.Clickable = false;
					}
					if (item.Commands != null && !item.Commands.CanComment) {
						h.lytCommentCount.Clickable = false;
					}
					if (item.By != null) {
						if (!String.IsNullOrEmpty (item.By.ImagePath)) {
							h.userDp.Visibility = ViewStates.Visible;
							// Shows the author's picture, with the user icon as placeholder, or a
							// local placeholder when ImagePath is empty.
							Utils.SetRemoteImage (h.userDp, item.By.ImagePath, true, true, ContextCompat.GetDrawable (activity, Resource.Drawable.ic_user_dp), Utils.ThumbnailSize.Original);
						} else {
							Utils.SetPlaceHolder (activity, h.userDp);
						}
						h.NameTxt.Text = String.Format ("{0} {1}", item.By.LocaleFirstName, item.By.LocaleLastName);
						if (!String.IsNullOrEmpty (item.By.LocalePosition) || !String.IsNullOrEmpty (item.By.LocaleCompany)) {
							// Either part being present shows the line. Position "Lead" with
							// company "Studio" gives "Lead At Studio", an empty position gives "
							// At Studio", and an empty company gives "Lead At ".
							h.UserDesigTxt.Text = String.Format ("{0}{1}", item.By.LocalePosition, " At " + item.By.LocaleCompany);
							h.UserDesigTxt.Visibility = ViewStates.Visible;
						} else {
							h.UserDesigTxt.Visibility = ViewStates.Gone;
						}
					}

					// UpdatedDate is converted to local time before Utility.GetRelativeTime
					// formats it.
					h.CommentTimeTxt.Text = Utility.GetRelativeTime (item.UpdatedDate.ToLocalTime ());
					if (!String.IsNullOrEmpty (item.Desc)) {
						h.CommentTxt.Text = item.Desc;
						h.CommentTxt.Visibility = ViewStates.Visible;
					} else {
						h.CommentTxt.Visibility = ViewStates.Gone;
					}


					// Each audio row is reset to 00:00 with an empty bar before the code decides
					// whether it is the active row.
					if (item.Audios != null && item.Audios.Count > 0) {
						h.lytAudio.Visibility = ViewStates.Visible;
						h.txtStartTime.Text = "00:00";
						h.txtStopTime.Text = "00:00";

						h.progressBar.SecondaryProgress = 0;
						h.progressBar.Progress = 0;
						// Both halves test the same thing: the row plays only when its index
						// equals currentPos. With no row active, every other audio row stops the
						// shared player and its clock if it is running.
						if ((!HeaderHide && currentPos == position) || (HeaderHide && currentPos == position)) {
							h.txtPlayIcon.Text = Strings.GetString ("Pause");
							// Binding the active row calls playAudio every time, and playAudio
							// releases the current player and prepares the clip from the start. A
							// rebind of that row therefore restarts the clip unless currentPos was
							// cleared first, as likePost_Click does.
							playAudio (item.Audios [0], h);
						} else {
							h.txtPlayIcon.Text = Strings.GetString ("Play");
							if (currentPos == -1 && mediaPlayer != null && mediaPlayer.IsPlaying) {
								mediaPlayer.Stop ();
								update_timer.Stop ();
								mediaPlayer.Release ();
								mediaPlayer = null;
							}
						}
					} else {
						h.lytAudio.Visibility = ViewStates.Gone;
					}
					// Only the first video is used, and its thumbnail path is appended to the
					// fixed media-host prefix.
					if (item.VideoList != null && item.VideoList.Count > 0) {
						Console.Error.WriteLine ("video thumbnail -->{0}", "http://api.media-host.example/images/" + item.VideoList [0].VideoThumbnail);
						Utils.SetRemoteImage (h.videoThumbnail, "http://api.media-host.example/images/" + item.VideoList [0].VideoThumbnail, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.ic_user_dp), Utils.ThumbnailSize.XMedium);
						// The container height is set to the screen width in pixels, e.g. 1080 on
						// a 1080-pixel-wide screen.
						h.lytVideo.LayoutParameters.Height = activity.Resources.DisplayMetrics.WidthPixels;
						h.lytVideo.Visibility = ViewStates.Visible;
					} else {
						h.lytVideo.Visibility = ViewStates.Gone;
					}
					// Only the first image is loaded. With two or more, the bordered background
					// and the four edge images frame it; with exactly one they are hidden again,
					// which undoes an earlier framed binding of this recycled holder.
					if (item.Images != null && item.Images.Count > 0) {
						Console.Error.WriteLine ("images count-->{0}", item.Images.Count + " ,path--> " + item.Images [0]);
						h.imgPost.Visibility = ViewStates.Visible;
						if (item.Images.Count == 1) {
							h.lnlImage.Background = null;
							h.imgPostTop.Visibility = ViewStates.Gone;
							h.imgPostBottom.Visibility = ViewStates.Gone;
							h.imgPostLeft.Visibility = ViewStates.Gone;
							h.imgPostRight.Visibility = ViewStates.Gone;
						} else {
							h.lnlImage.Background = ContextCompat.GetDrawable (activity, Resource.Drawable.ic_post_border_bg);
							h.imgPostTop.Visibility = ViewStates.Visible;
							h.imgPostBottom.Visibility = ViewStates.Visible;
							h.imgPostLeft.Visibility = ViewStates.Visible;
							h.imgPostRight.Visibility = ViewStates.Visible;
						}
						string postImage = item.Images [0];
						// Paths without "http" are treated as relative and get the media-host
						// prefix; full URLs pass through unchanged.
						if (!postImage.Contains ("http")) {
							postImage = string.Format ("{0}{1}", "http://api.media-host.example/images/", postImage);
						}
						h.imgPost.LayoutParameters.Height = activity.Resources.DisplayMetrics.WidthPixels;
						Utils.SetRemoteImage (h.imgPost, postImage, false, false, ContextCompat.GetDrawable (activity, Resource.Drawable.ic_user_dp), Utils.ThumbnailSize.Original);
					} else {
						h.imgPost.Visibility = ViewStates.Gone;
					}

					h.txtViewLikeCount.Text = item.LikeCount.ToString ();
					h.txtViewCommentCount.Text = item.CommentCount.ToString ();
					// Selected mirrors IsLike and is the value likePost_Click negates to choose
					// between like and unlike. The icon is the same in both states; only the color
					// filter differs.
					if (item.IsLike) {
						h.imgViewLikeImg.Selected = true;
						Utils.SetLocalImage (activity, Resource.Drawable.ic_like, h.imgViewLikeImg);
						h.imgViewLikeImg.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					} else {
						h.imgViewLikeImg.Selected = false;
						Utils.SetLocalImage (activity, Resource.Drawable.ic_like, h.imgViewLikeImg);
						h.imgViewLikeImg.ClearColorFilter ();
					}
					// itemPosition lets the like handlers, which receive the holder itself as
					// their tag, find the post.
					h.itemPosition = position;
					h.lytCommentCount.Tag = position;
					h.lytCommentCount.Click -= lytCommentCount_Click;
					h.lytCommentCount.Click += lytCommentCount_Click;
					// The like icon and the like-count layout carry the holder, while the other
					// controls carry the plain index as a boxed int.
					h.imgViewLikeImg.Tag = holder;
					h.imgViewLikeImg.Click -= likePost_Click;
					h.imgViewLikeImg.Click += likePost_Click;
					h.lytLikeCount.Tag = holder;
					h.lytLikeCount.Click -= lytLikeCount_Click;
					h.lytLikeCount.Click += lytLikeCount_Click;
					h.txtPlayIcon.Tag = position;
					h.txtPlayIcon.Click -= txtPlayIcon_Click;
					h.txtPlayIcon.Click += txtPlayIcon_Click;
					h.imgMoreImage.Tag = position;
					h.imgMoreImage.Click -= imgMoreImage_Click;
					h.imgMoreImage.Click += imgMoreImage_Click;
					h.lytPlayVideo.Tag = position;
					h.lytPlayVideo.Click -= PlayVideo;
					h.lytPlayVideo.Click += PlayVideo;
					h.lytProfile.Tag = position;
					h.lytProfile.Click -= ProfileClick;
					h.lytProfile.Click += ProfileClick;

					h.lytPost.Tag = position;
					h.lytPost.Click -= LytPostDetailClick;
					h.lytPost.Click += LytPostDetailClick;

				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "BindViewHolder-->ActivityListHolder", ex);
				}
			} else {
				try {

					LoaderHolder h = (LoaderHolder)holder;
					// The footer spinner shows only while posts exist; with an empty list it is
					// hidden.
					if (postList != null && postList.Count > 0) {
						h.lyt_loader.Visibility = ViewStates.Visible;
					} else {
						h.lyt_loader.Visibility = ViewStates.Gone;
					}
				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "LoaderHolder", ex);
				}
			}
		}

		/// <summary>
		/// Builds an options dialog for the tapped post's postList index. It is shown only when the
		/// post has Commands, and each option is hidden when Commands denies it and checks the same
		/// flag again when tapped.
		/// </summary>
		void imgMoreImage_Click (object sender, EventArgs e)
		{
			try {
				ImageView imgMore = (ImageView)sender;
				int position = (int)imgMore.Tag;

				var _item = postList [position];
				Dialog dialog = new Dialog (activity);
				dialog.RequestWindowFeature ((int)WindowFeatures.NoTitle);
				dialog.Window.SetBackgroundDrawable (new ColorDrawable (Color.Transparent));
				dialog.SetContentView (Resource.Layout.LytAttachedDialog);

				if (_item.Commands != null) {

					try {
						TextView txtHide = dialog.FindViewById<TextView> (Resource.Id.txtHide);
						txtHide.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						LinearLayout lytHide = dialog.FindViewById<LinearLayout> (Resource.Id.lytHide);
						if (_item.Commands != null && !_item.Commands.CanHide) {
							lytHide.Visibility = ViewStates.Gone;
						}
						// Subscribed on a new dialog each time, so the handlers never stack.
						lytHide.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanHide) {
								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.Alert_NoInternet));
									return;
								}
								try {
									// The dialog closes before the request so the loading
									// indicator takes its place. On success the post is removed
									// from postList and the list rebinds, moving later rows up by
									// one.
									dialog.Dismiss ();
									using (var objPostService = new PostService ())
										activity.RunOnUiThread (async () => {
											LoadingIndicator.Instance.Show (activity, activity.Resources.GetString (Resource.String.Dashboardpage_Sync_txt));
											var response = await objPostService.HidePost (_item.Id);
											if (response.Status == "Success") {
												postList.Remove (_item);
												NotifyDataSetChanged ();
											} else {
											}
											// The indicator is dismissed whatever the status; a
											// failed hide leaves the list untouched.
											LoadingIndicator.Instance.Dismiss ();
										});

								} catch (Java.Lang.Exception ex) {
									Console.Error.WriteLine ("Exception in  response hide post-->" + ex.Message);
								}
							}
						};
						TextView txtDelete = dialog.FindViewById<TextView> (Resource.Id.txtDelete);
						txtDelete.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						LinearLayout lytDelete = dialog.FindViewById<LinearLayout> (Resource.Id.lytDelete);
						if (_item.Commands != null && !_item.Commands.CanDelete) {
							lytDelete.Visibility = ViewStates.Gone;
						}
						// Same flow as hide, but the result lands in the response field and a
						// failure writes its ErrorMessage to the error console.
						lytDelete.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanDelete) {

								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.Alert_NoInternet));
									return;
								}
								try {
									dialog.Dismiss ();
									using (var objPostService = new PostService ())
										activity.RunOnUiThread (async () => {
											LoadingIndicator.Instance.Show (activity, activity.Resources.GetString (Resource.String.Dashboardpage_Sync_txt));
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
								} catch (Exception ex) {
									Console.Error.WriteLine ("Exception in  response deleting post-->" + ex.Message);
								}
							}
						};
						TextView txtReport = dialog.FindViewById<TextView> (Resource.Id.txtReport);
						txtReport.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						LinearLayout lytReport = dialog.FindViewById<LinearLayout> (Resource.Id.lytReport);
						if (_item.Commands != null && !_item.Commands.CanBeFlagged) {
							lytReport.Visibility = ViewStates.Gone;
						}
						// A successful report leaves postList alone and only shows a confirmation
						// toast.
						lytReport.Click += delegate(object sr, EventArgs ev) {
							if (_item.Commands != null && _item.Commands.CanBeFlagged) {

								if (!Utils.IsNetworkAvailable) {
									Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.Alert_NoInternet));
									return;
								}
								try {
									dialog.Dismiss ();
									using (var objPostService = new PostService ())
										activity.RunOnUiThread (async () => {
											LoadingIndicator.Instance.Show (activity, activity.Resources.GetString (Resource.String.Dashboardpage_Sync_txt));
											response = await objPostService.ReportPost (_item.Id);
											Console.Error.WriteLine ("Report Post" + response.Status + response.Result);
											if (response.Status == "Success") {
												Utils.CustomToast (activity, activity.Resources.GetString (Resource.String.Alert_ReportSent));
												LoadingIndicator.Instance.Dismiss ();
											} else {
												LoadingIndicator.Instance.Dismiss ();
												Console.Error.WriteLine ("Exception in deleting post-->" + response.ErrorMessage);
											}

										});
								} catch (Exception ex) {
									Console.Error.WriteLine ("Exception in  response deleting post-->" + ex.Message);
								}
							}
						};
						TextView txtCancel = dialog.FindViewById<TextView> (Resource.Id.txt_Popup_Cancel);
						txtCancel.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
						LinearLayout lytCancel = dialog.FindViewById<LinearLayout> (Resource.Id.lyt_Cancel);
						// Cancel only closes the dialog.
						lytCancel.Click += delegate(object sr, EventArgs ev) {
							dialog.Dismiss ();
						};
						//To Show the dialog box
						dialog.Show ();

					} catch (Java.Lang.Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "Dialog Creation error->", ex);
					}
				}

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "imgMoreClick", ex);
			}
		}

		/// <summary>
		/// With no network it returns silently. Otherwise it asks the service to set the opposite
		/// of the icon's Selected state. On success it replaces postList[Pos] with the post object
		/// the server returned and rebinds, so the counts and the icon come from the response.
		/// </summary>
		void likePost_Click (object sender, EventArgs e)
		{
			try {
				if (!Utils.IsNetworkAvailable) {
					return;
				}
				ImageView imgLike = (ImageView)sender;
				ActivityListHolder h = (ActivityListHolder)imgLike.Tag;
				int Pos = h.itemPosition;
				Post _item = postList [Pos];
				using (var objPostService = new PostService ()) {
					// ContinueWith does not return to the UI thread by itself, so postList and the
					// views are touched only inside RunOnUiThread.
					objPostService.LikePost (_item.Id, !h.imgViewLikeImg.Selected,true).ContinueWith (t => {
						activity.RunOnUiThread (() => {
							if (t.Result.Status == "Success") {
								var mActivity = activity as UserProfileActivity;
								// The update is skipped unless the host is a UserProfileActivity.
								if (mActivity != null) {
									_item = t.Result.Result;
									// If the liked row is the playing one, currentPos becomes -1,
									// so the rebind below stops a playing clip instead of
									// restarting it.
									if (currentPos == Pos) {
										currentPos = -1;
									}
									postList [Pos] = _item;
									NotifyDataSetChanged ();
								}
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
		/// Opens the likers screen for the post, reading the index from the holder stored in the
		/// tag; it does nothing without network.
		/// </summary>
		void lytLikeCount_Click (object sender, EventArgs e)
		{
			try {
				if (!Utils.IsNetworkAvailable) {
					return;
				}
				LinearLayout lytLikeCount = (LinearLayout)sender;

				ActivityListHolder h = (ActivityListHolder)lytLikeCount.Tag;
				// currentPos is left alone: only the play icon marks the row whose audio plays.
				Post item = postList [h.itemPosition];

				var intent = new Intent (activity, typeof(LikersActivity));
				intent.PutExtra ("PostId", item.Id);
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BtnLike_TouchUpInside", ex);
			}
		}
		/// <summary>
		/// The whole post goes to CommentActivity as a JSON string under "Post".
		/// </summary>
		void lytCommentCount_Click (object sender, EventArgs e)
		{
			try {
				LinearLayout lytCommentCount = (LinearLayout)sender;
				int Pos = (int)lytCommentCount.Tag;
				var intent = new Intent (activity, typeof(CommentActivity));
				intent.PutExtra ("Post", JsonConvert.SerializeObject (postList [Pos]));
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lytCommentCount_Click", ex);
			}
		}
		/// <summary>
		/// Toggles the active audio row. Tapping the playing row sets currentPos to -1, and the
		/// rebind then stops and releases the player. Tapping another row (index 4 while 2 plays)
		/// makes 4 active, and its rebind calls playAudio, which releases the old player first.
		/// </summary>
		void txtPlayIcon_Click (object sender, EventArgs e)
		{
			try {
				TextView txt = (TextView)sender;
				int position = (int)txt.Tag;
				if (position == currentPos) {
					currentPos = -1;
				} else {
					currentPos = position;
				}
				NotifyDataSetChanged ();
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "txtPlayIcon_Click", ex);
			}
		}
		/// <summary>
		/// Replaces the list reference rather than copying into it, then rebinds all rows.
		/// currentPos is kept, so it now points at the same index in the new list.
		/// </summary>
		public void UpdateItem (List<Post> _lstPost)
		{
			postList = _lstPost;
			this.NotifyDataSetChanged ();

		}
		/// <summary>
		/// Plays strPath, with the media-host prefix, in a fresh player tied to holder. The new
		/// player is prepared asynchronously and starts in its Prepared handler, a one-second timer
		/// updates the elapsed label and progress, and Completion releases everything. Errors are
		/// only written to the console.
		/// </summary>
		void playAudio (string strPath, ActivityListHolder holder)
		{
			try {
				if (mediaPlayer != null) {
					mediaPlayer.Release ();
					mediaPlayer = null;

					// This timer's closure holds the previous row's holder; stopping it keeps that
					// row's labels from tracking the new player.
					update_timer.Stop ();

				}
				mediaPlayer = new MediaPlayer ();
				mediaPlayer.Reset ();
				mediaPlayer.SetDataSource (activity, global::Android.Net.Uri.Parse ("http://api.media-host.example/images/" + strPath));
				// Prepared off the UI thread; the Prepared handler below starts it once ready.
				mediaPlayer.PrepareAsync ();
				holder.progressBar.SecondaryProgress = 0;
				holder.txtPlayIcon.Text = Strings.GetString ("Pause");
				mediaPlayer.Prepared += (object sender, EventArgs e) => {
					String answer = null;
					activity.RunOnUiThread (() => {
						// Duration is in milliseconds: 95000 gives "01:35" and 3725000 gives
						// "01:02:05". When Prepared is raised on the UI thread, RunOnUiThread runs
						// the action at once, so answer is set before it is read below.
						TimeSpan ts = TimeSpan.FromMilliseconds (mediaPlayer.Duration);
						if (ts.Hours > 0) {
							answer = string.Format ("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
						} else {
							answer = string.Format ("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
						}
					});
					// Max and SecondaryProgress take the duration in milliseconds, so setting
					// Progress from CurrentPosition on each tick fills the bar in proportion.
					holder.progressBar.SecondaryProgress = mediaPlayer.Duration;
					holder.progressBar.Max = mediaPlayer.Duration;
					holder.txtStopTime.Text = answer;
					mediaPlayer.Start ();
				};
				// Interval = 1000 below makes the timer tick once a second and move the start-time
				// label and progress; Duration is read only once the player is prepared.
				update_timer = new Timer ();
				update_timer.Elapsed += (object sender, ElapsedEventArgs e) => {
					activity.RunOnUiThread (() => {
						// A tick queued before the player was released finds none.
						if (mediaPlayer == null)
							return;
						// Same formatting as the duration, applied to the current playback
						// position.
						TimeSpan ts = TimeSpan.FromMilliseconds (mediaPlayer.CurrentPosition);
						string elapsedTime;
						if (ts.Hours > 0) {
							elapsedTime = string.Format ("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
						} else {
							elapsedTime = string.Format ("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
						}
						holder.txtStartTime.Text = elapsedTime;
						holder.progressBar.Progress = mediaPlayer.CurrentPosition;
					});
				};
				update_timer.Interval = 1000;
				update_timer.Enabled = true;
				update_timer.Start ();
				holder.progressBar.Progress = 0;
				mediaPlayer.Completion += (object sender, EventArgs e) => {
					// No row is active once the clip has ended and its player is released, so its
					// next play tap starts it in a new one.
					currentPos = -1;
					update_timer.Stop ();
					mediaPlayer.Release ();
					mediaPlayer = null;
					holder.txtPlayIcon.Text = Strings.GetString ("Play");
				};
			} catch (Exception e) {
				System.Console.WriteLine ("Media Player Exception" + e.Message);
			}
		}
		/// <summary>
		/// Opens the player for the first video; currentPos is left alone, so no audio starts.
		/// </summary>
		void PlayVideo (object sender, EventArgs e)
		{
			try {
				RelativeLayout lytPlayVideo = (RelativeLayout)sender;
				// The tag holds the postList index set during binding; a null first entry shows
				// the video-unavailable alert instead.
				var item = postList [(int)lytPlayVideo.Tag];
				if (item.VideoList [0] != null) {
					var intent = new Intent (activity, typeof(PostVideoPlayerActivity));
					intent.PutExtra ("VideoUri", item.VideoList [0].VideoUrl);
					activity.StartActivity (intent);
				} else {
					Utils.ShowAlert (activity, string.Empty, activity.Resources.GetString (Resource.String.Alert_VideoUnavailable), string.Empty, null, activity.Resources.GetString (Resource.String.Alert_Ok));
				}

			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "PlayVideo", ex);
			}
		}
		/// <summary>
		/// Passes both the post id and the full post as JSON to the detail screen.
		/// </summary>
		void LytPostDetailClick (object sender, EventArgs e)
		{
			try {
				LinearLayout LytPost = (LinearLayout)sender;
				int pos = (int)LytPost.Tag;
				var intent = new Intent (activity, typeof(ActivityPostDetailActivity));
				intent.PutExtra ("PostId", postList [pos].Id);
				intent.PutExtra ("Post", JsonConvert.SerializeObject (postList [pos]));
				activity.StartActivity (intent);
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "PostDetailClick", ex);
			}
		}

		void LytCreateProfile_Click (object sender, EventArgs e)
		{
			try {

				// Opens the profile settings screen with the shared enter animation.
				activity.StartActivity (typeof(ProfileSettingActivity));
				Utils.EnterAnim (activity);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LytCreateProfile_Click", ex);
			}
		}

		/// <summary>
		/// Unregistered users are sent to sign-up. Otherwise it follows or unfollows depending on
		/// the current state, and on success flips _user.IsFollowing and rebinds so the header
		/// label and icon change. Failures show the server's ErrorMessage.
		/// </summary>
		void lytFollow_Click (object sender, EventArgs e)
		{
			try {
				if (SharedPreferences.Instance.IsRegisteredUser) {
					if (!_user.IsFollowing) {
						using (var objFollowService = new UserFollowService ()) {
							objFollowService.Follow (_user.UserId).ContinueWith (t => {
								activity.RunOnUiThread (() => {
									if (t.Result.Status == "Success") {
										_user.IsFollowing = true;
										this.NotifyDataSetChanged ();
									} else {
										Utils.CustomToast (activity, t.Result.ErrorMessage);
									}
								});
							});
						}
					} else {
						using (var objFollowService = new UserFollowService ()) {
							objFollowService.UnFollow (_user.UserId).ContinueWith (t => {
								activity.RunOnUiThread (() => {
									if (t.Result.Status == "Success") {
										_user.IsFollowing = false;
										this.NotifyDataSetChanged ();
									} else {
										Utils.CustomToast (activity, t.Result.ErrorMessage);
									}
								});
							});
						}					

					}
				} else {
					Utils.NavigateToSignUp (activity);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lytFollow_Click", ex);
			}
		}
		/// <summary>
		/// Unregistered users go to sign-up; others open the message screen with the profile's user
		/// serialized as JSON under "User".
		/// </summary>
		void lytMessage_Click (object sender, EventArgs e)
		{
			try {
				LinearLayout LytMessage = (LinearLayout)sender;

				if (SharedPreferences.Instance.IsRegisteredUser) {

					var intent = new Intent (activity, typeof(MessageDetailActivity));
					intent.PutExtra ("User", JsonConvert.SerializeObject (_user));
					activity.StartActivity (intent);
					Utils.EnterAnim (activity);
				} else {
					Utils.NavigateToSignUp (activity);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "lytMessage_Click", ex);
			}
		}
		/// <summary>
		/// Opens the author's profile for the tapped post, passing its strBy value as "User".
		/// </summary>
		void ProfileClick (object sender, EventArgs e)
		{
			try {
				LinearLayout lytProfile = (LinearLayout)sender;
				int pos = (int)lytProfile.Tag;

				// Returns early when the author is the user this screen already shows, so the same
				// profile is not opened again.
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
		/// Footer position for 5 posts: 5 when the header is hidden and 6 when it is shown, i.e.
		/// the slot just after the last post row.
		/// </summary>
		public bool isfooter (int position)
		{
			if (HeaderHide)
				return position == postList.Count;
			return position == postList.Count + View_Header;
		}
		/// <summary>
		/// Item-row holder. OnBindViewHolder fills it and sets itemPosition, which the like
		/// handlers read back from the holder.
		/// </summary>
		private class ActivityListHolder : RecyclerView.ViewHolder
		{
			/// <summary>
			/// postList index of the bound post, already shifted past the header.
			/// </summary>
			public int itemPosition;

			public LinearLayout lytPost { get; set; }

			public RelativeLayout lytEmptyImage { get; set; }

			public TextView txtEmptyText { get; set; }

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

			public RelativeLayout lytMore{ get; set; }

			public ImageView imgMoreImage{ get; set; }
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
			/// A missing view makes FindViewById return null and the next call on it throw; the
			/// catch reports this and leaves the later properties unset.
			/// </summary>
			public ActivityListHolder (View v, Activity activity) : base (v)
			{
				try {
					lytPost = v.FindViewById<LinearLayout> (Resource.Id.lytPost);
					userDp = v.FindViewById<ImageView> (Resource.Id.img_userDp);
					NameTxt = v.FindViewById<TextView> (Resource.Id.txt_Name);
					NameTxt.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					UserDesigTxt = v.FindViewById<TextView> (Resource.Id.txt_UserDesignation);
					UserDesigTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					CommentTimeTxt = v.FindViewById<TextView> (Resource.Id.txt_CommentTime);
					CommentTimeTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					lytProfile = v.FindViewById <LinearLayout> (Resource.Id.lytProfile);
					CommentTxt = v.FindViewById<TextView> (Resource.Id.txt_Comment);
					CommentTxt.SetLinkTextColor (Utils.TopNavBackgroundColor);
					CommentTxt.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);
					imgPost = v.FindViewById<ImageView> (Resource.Id.img_Post);
					lytLikeCount = v.FindViewById<LinearLayout> (Resource.Id.btnLike);
					imgViewLikeImg = v.FindViewById<ImageView> (Resource.Id.imgViewLikeImg);
					txtViewLikeCount = v.FindViewById<TextView> (Resource.Id.txtViewLikeCount);
					lytMore = v.FindViewById<RelativeLayout> (Resource.Id.lyt_more);
					imgMoreImage = v.FindViewById<ImageView> (Resource.Id.img_more_image);
					lytCommentCount = v.FindViewById<LinearLayout> (Resource.Id.btnComment);
					txtViewCommentCount = v.FindViewById<TextView> (Resource.Id.txtViewCommentCount);

					lytAudio = v.FindViewById<LinearLayout> (Resource.Id.lyt_Audio);
					txtStartTime = v.FindViewById<TextView> (Resource.Id.txt_start_time);
					txtStartTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);
					txtStopTime = v.FindViewById<TextView> (Resource.Id.txt_stop_time);
					txtStopTime.SetTypeface (FontFactory.GetGothamBook (activity), TypefaceStyle.Normal);
					txtPlayIcon = v.FindViewById<TextView> (Resource.Id.txt_play_icon);
					txtPlayIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					progressBar = v.FindViewById<ProgressBar> (Resource.Id.progressBar);

					lytVideo = v.FindViewById<RelativeLayout> (Resource.Id.lyt_Video);
					videoThumbnail = v.FindViewById<ImageView> (Resource.Id.img_video);
					lytPlayVideo = v.FindViewById<RelativeLayout> (Resource.Id.lyt_play_video);

					lnlImage = v.FindViewById<LinearLayout> (Resource.Id.lnlImage);
					imgPostTop = v.FindViewById<ImageView> (Resource.Id.imgPostTop);
					imgPostLeft = v.FindViewById<ImageView> (Resource.Id.imgPostLeft);
					imgPostBottom = v.FindViewById<ImageView> (Resource.Id.imgPostBottom);
					imgPostRight = v.FindViewById<ImageView> (Resource.Id.imgPostRight);

					// Starts in the single-image layout; OnBindViewHolder switches to the framed
					// layout for posts with several images.
					lnlImage.Background = null;
					imgPostTop.Visibility = ViewStates.Gone;
					imgPostBottom.Visibility = ViewStates.Gone;
					imgPostLeft.Visibility = ViewStates.Gone;
					imgPostRight.Visibility = ViewStates.Gone;


				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "ActivityListHolder", ex);
				}
			}
		}

		/// <summary>
		/// Header holder with follow and message buttons, an empty-list message, and tinting in
		/// Utils.TopNavBackgroundColor.
		/// </summary>
		private class FollowHolder : RecyclerView.ViewHolder
		{
			public LinearLayout lyt_Follow { get; set; }

			public LinearLayout lyt_Message { get; set; }

			public LinearLayout lyt_Follow1 { get; set; }

			public LinearLayout lyt_Message1 { get; set; }

			public LinearLayout lytFollowOrMsg { get; set; }

			public TextView txtUserFollow { get; set; }

			public TextView txtMessage { get; set; }

			public ImageView imgFollow { get; set; }

			public TextView txtFollow { get; set; }

			public TextView txtEmptyView { get; set; }

			public TextView txtEmptyViewIcon { get; set; }
			public LinearLayout lytEmptyView { get; set; }

			public LinearLayout lytFollow { get; set; }

			/// <summary>
			/// Styles the header once per holder; only the follow label and icon and the block
			/// visibilities change on each bind.
			/// </summary>
			public FollowHolder (View v, Activity activity) : base (v)
			{
				try {
					lyt_Follow = v.FindViewById<LinearLayout> (Resource.Id.lytFolow);
					lyt_Message = v.FindViewById<LinearLayout> (Resource.Id.lytMessage);
					lyt_Follow1 = v.FindViewById<LinearLayout> (Resource.Id.layFollow);
					lyt_Message1 = v.FindViewById<LinearLayout> (Resource.Id.layMessage);
					lytFollowOrMsg = v.FindViewById<LinearLayout> (Resource.Id.lytFollowOrMessage);
					txtUserFollow = v.FindViewById<TextView> (Resource.Id.txt_UserFollow);
					txtMessage = v.FindViewById<TextView> (Resource.Id.txt_Message);
					imgFollow = v.FindViewById<ImageView> (Resource.Id.img_Follow);
					txtFollow = v.FindViewById<TextView> (Resource.Id.txt_Follow);
					lytEmptyView = v.FindViewById<LinearLayout> (Resource.Id.lyt_empty_view);
					txtEmptyView = v.FindViewById<TextView> (Resource.Id.txt_empty_view);
					txtEmptyViewIcon = v.FindViewById<TextView> (Resource.Id.txt_empty_view_icon);
					lytFollow = v.FindViewById<LinearLayout> (Resource.Id.lytFollowmsg);

					txtEmptyViewIcon.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					txtEmptyView.SetTypeface (FontFactory.GetGothamLight (activity), TypefaceStyle.Normal);

					txtEmptyView.Text = activity.Resources.GetString (Resource.String.Emptyview_NoRecord);
					txtEmptyViewIcon.Text = Strings.GetString ("Comments");

					txtEmptyView.SetTextColor (Utils.TopNavBackgroundColor);
					txtEmptyViewIcon.SetTextColor (Utils.TopNavBackgroundColor);
					txtUserFollow.SetTextColor (Utils.TopNavBackgroundColor);
					txtMessage.SetTextColor (Utils.TopNavBackgroundColor);
					imgFollow.SetColorFilter (Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
					txtFollow.SetTextColor (Utils.TopNavBackgroundColor);
					txtUserFollow.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);
					txtFollow.SetTypeface (FontFactory.GetFontAwesome (activity), TypefaceStyle.Normal);
					txtMessage.SetTypeface (FontFactory.GetGothamMedium (activity), TypefaceStyle.Normal);

					try {
						if (((UserProfileActivity)activity).feedList.Count == 0) {
							var appBarLayout = ((UserProfileActivity)activity).appbarLayout;
							var toolbar = ((UserProfileActivity)activity).toolbar;
							var actionHeight = appBarLayout.Height + toolbar.Height;
							LinearLayout.LayoutParams lp = (LinearLayout.LayoutParams)lytEmptyView.LayoutParameters;
							lytEmptyView.LayoutParameters = lp;
						}

					} catch (Exception ex) {
						Utility.ExceptionHandler (this.Class.Name, "UserProfileFollowHeaderHolder-->lytEmptyView Height Set-->", ex);
					}

					// Background.Current is the drawable for the view's present state, so only
					// that state gets the 3-pixel stroke here; the first child of the state list
					// is edited separately below.
					var background = (GradientDrawable)lyt_Follow.Background.Current;
					background.SetStroke (3, Utils.TopNavBackgroundColor);
					var messageBackground = (GradientDrawable)lyt_Message.Background.Current;
					messageBackground.SetStroke (3, Utils.TopNavBackgroundColor);
					var drawableContainer = (StateListDrawable)lyt_Follow.Background;
					var drawableContainerState = (DrawableContainer.DrawableContainerState)drawableContainer.GetConstantState ();
					var childrens = drawableContainerState.GetChildren ();
					// Mutate gives this child its own state, so its stroke and filter do not carry
					// over to other views that use the same drawable resource.
					var selectedStateDrawable = (GradientDrawable)childrens [0].Mutate ();
					selectedStateDrawable.SetStroke (3, Utils.TopNavBackgroundColor);
					selectedStateDrawable.SetColorFilter (Utils.TopNavBackgroundColorAlpha, PorterDuff.Mode.SrcIn);

					var messageDrawableContainer = (StateListDrawable)lyt_Message.Background;
					var messageDrawableContainerState = (DrawableContainer.DrawableContainerState)messageDrawableContainer.GetConstantState ();
					var messageChildren = messageDrawableContainerState.GetChildren ();
					// Same treatment for the message button, except that its filter uses SrcAtop
					// where the follow button's uses SrcIn.
					var messageSelectedStateDrawable = (GradientDrawable)messageChildren [0].Mutate ();
					messageSelectedStateDrawable.SetStroke (3, Utils.TopNavBackgroundColor);
					messageSelectedStateDrawable.SetColorFilter (Utils.TopNavBackgroundColorAlpha, PorterDuff.Mode.SrcAtop);


				} catch (Exception ex) {
					Utility.ExceptionHandler (this.Class.Name, "FollowHolder", ex);
				}
			}
		}
		/// <summary>
		/// Holds only the footer container whose visibility OnBindViewHolder sets.
		/// </summary>
		private class LoaderHolder : RecyclerView.ViewHolder
		{
			public LinearLayout lyt_loader { get; set; }

			public LoaderHolder (View v) : base (v)
			{
				lyt_loader = v.FindViewById<LinearLayout> (Resource.Id.lyt_loader);


			}
		}
	}
}
