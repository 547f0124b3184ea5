/*
 * Shows one post and its comments in a RecyclerView: row 0 is the post itself, the following rows
 * are comments, and while the hosting detail activity reports loading as incomplete a loader row
 * is added after the last comment. OnBindViewHolder fills the post row from objPost (author, text,
 * audio, video, images, like and comment counts) and wires its click handlers. Those handlers open
 * other screens, call PostService to like, hide, delete or report the post, or toggle audio
 * playback. Audio state is shared through currentPos, mediaPlayer and update_timer: a play tap
 * only changes currentPos and rebinds every row, and the bind then starts or stops playAudio.
 * UpdateItem and UpdatePost swap in new data from the activity and rebind everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Newtonsoft.Json;
using Square.Picasso;


namespace CalvaZo.Android
{
    /// <summary>
    /// Rows are laid out as header, then comments, then an optional loader. The view-type numbers
    /// below also serve as row counts in ItemCount and as the offset from a row position to a
    /// comment index.
    /// </summary>
    public class ActivityPostDetailAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The post shown in row 0; replaced by UpdateItem and UpdatePost and read by every click
        /// handler.
        /// </summary>
        Post objPost;
        /// <summary>
        /// Last page chosen in the image pager, restored when the post row is rebound so a refresh
        /// does not jump back to the first image.
        /// </summary>
        int pagerPosition = 0;
        /// <summary>
        /// Shared by the delete and report handlers to hold the service reply.
        /// </summary>
        JResponse response = null;
        /// <summary>
        /// Row whose audio should be playing, or -1 for none; only the post row has audio, so in
        /// practice it is 0 or -1.
        /// </summary>
        int currentPos = -1;

        /// <summary>
        /// Ticks while audio plays and pushes the current position to the progress bar and
        /// elapsed-time text; each playAudio call creates a new one.
        /// </summary>
        public System.Timers.Timer update_timer;

        /// <summary>
        /// View_Header is 1 and View_Loader is 2, so ItemCount adds one row for the post and, while
        /// loading, two rows for post plus loader. Changing these values changes row counts and
        /// comment indexing as well as view types.
        /// </summary>
        public int View_Header = 1;
        public int View_Item = 0;
        public int View_Loader = 2;
        public Activity context;
        /// <summary>
        /// Comment list, indexed as position minus View_Header; UpdateItem replaces the whole
        /// reference.
        /// </summary>
        public List<CommentModel> _items;
        /// <summary>
        /// Only one player is kept: playAudio and the bind path release the earlier one before
        /// dropping it.
        /// </summary>
        public MediaPlayer mediaPlayer;

         /// <summary>
         /// Most recently bound post holder; likePost_Click updates the like icon and count through
         /// this field rather than through the tapped view.
         /// </summary>
         ActivityListHolder holderPost;
        /// <summary>
        /// Loaded once here and reused on every bind of the post row.
        /// </summary>
        Drawable likeDrawable;

        /// <summary>
        /// The context is stored as an Activity, but several members cast it to
        /// ActivityPostDetailActivity, so this adapter depends on being hosted by that activity.
        /// </summary>
        public ActivityPostDetailAdapter(Activity context, Post _post, List<CommentModel> _listComment)
        {
            this.context = context;
            objPost = _post;
            _items = _listComment;
            likeDrawable = ContextCompat.GetDrawable(context, Resource.Drawable.ic_like_active);
        }

        /// <summary>
        /// Worked example with 5 comments and loading incomplete: positions run 0 to 6. Position 0
        /// is the header, 1 to 5 are comments, and 6 is the loader because isfooter(6) compares 6
        /// with 5 + 1.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return View_Header;
            }
            else if (_items != null && _items.Count > 0 && isfooter(position))
            {
                return View_Loader;
            }
            else
            {
                return View_Item;
            }
        }

        public override int ItemCount
        {
            get
            {
                // The activity's loadComplete flag decides whether the loader row exists; the cast
                // gives a value only when the context is an ActivityPostDetailActivity.
                if (_items != null && _items.Count > 0 && (context as ActivityPostDetailActivity).loadComplete == false)
                {
                    // Count plus two, one header row and one trailing loader row, so 5 comments
                    // give 7 rows.
                    return _items.Count + View_Loader;

                }
                else if (_items != null && _items.Count > 0 && (context as ActivityPostDetailActivity).loadComplete == true)
                {
                    // Count plus the header only, so the last position equals Count and isfooter
                    // is never true.
                    return _items.Count + View_Header;
                }
                else
                {
                    // With no comments only the post row is shown, and no loader row appears
                    // whatever loadComplete says.
                    return View_Header;
                }
            }
        }


        /// <summary>
        /// Dispatches on holder type rather than on position. Each branch catches its own
        /// exceptions and reports them through Utility.ExceptionHandler, so a failure partway
        /// through leaves that row partly filled instead of stopping the list.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is ActivityListHolder)
            {

                try
                {

                    // Kept in the field so the asynchronous like reply can update this holder
                    // later.
                    holderPost = (ActivityListHolder)holder;

                    Console.Error.WriteLine("commands-->{0}", objPost.Commands);

                    // Clickable is only ever turned off here; nothing in this adapter turns it
                    // back on. With no Commands object, both areas keep their layout default.
                    if (objPost.Commands != null && !objPost.Commands.CanLike)
                    {
                        holderPost.lytLikeCount.Clickable = false;
                    }
                    if (objPost.Commands != null && !objPost.Commands.CanComment)
                    {
                        holderPost.lytCommentCount.Clickable = false;
                    }

                    // With no author, the avatar, name and designation views keep whatever they
                    // held before.
                    if (objPost.By != null)
                    {
                        if (!string.IsNullOrEmpty(objPost.By.ImagePath))
                        {
                            holderPost.userDp.Visibility = ViewStates.Visible;
                            Utils.SetRemoteImage(holderPost.userDp, objPost.By.ImagePath, true, true, ContextCompat.GetDrawable(context, Resource.Drawable.ic_user_placeholder));
                        }
                        else
                        {
                            Utils.SetPlaceHolder(context, holderPost.userDp);
                        }

                        holderPost.NameTxt.Text = string.Format("{0} {1}", objPost.By.LocaleFirstName, objPost.By.LocaleLastName);
                        // Shown when either part is present. Position "Lead" and company "Studio"
                        // give "Lead  At Studio", with two spaces from the format plus the prefix;
                        // an empty company gives "Lead  At ".
                        if (!string.IsNullOrEmpty(objPost.By.LocalePosition) || !string.IsNullOrEmpty(objPost.By.LocaleCompany))
                        {
                            holderPost.UserDesigTxt.Text = string.Format("{0} {1}", objPost.By.LocalePosition, " " + "At" + " " + objPost.By.LocaleCompany);
                            holderPost.UserDesigTxt.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            holderPost.UserDesigTxt.Visibility = ViewStates.Gone;
                        }
                    }
                    // Converted to local time before the relative text is built.
                    holderPost.CommentTimeTxt.Text = Utility.GetRelativeTime(objPost.UpdatedDate.ToLocalTime());

                    if (!string.IsNullOrEmpty(objPost.Desc))
                    {
                        holderPost.CommentTxt.Text = objPost.Desc;
                        holderPost.CommentTxt.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        holderPost.CommentTxt.Visibility = ViewStates.Gone;
                    }

                    //Audio Part
                    if (objPost.Audios != null && objPost.Audios.Count > 0)
                    {
                        // Both clocks and both progress values are reset on every bind, so
                        // playAudio starts from zero and an idle row shows 00:00.
                        holderPost.lytAudio.Visibility = ViewStates.Visible;

                        holderPost.txtStartTime.Text = "00:00";
                        holderPost.txtStopTime.Text = "00:00";

                        holderPost.progressBar.SecondaryProgress = 0;
                        holderPost.progressBar.Progress = 0;
                        // currentPos equal to this row means txtPlayIcon_Click requested playback.
                        // Every bind in that state calls playAudio, including binds caused by
                        // UpdatePost or UpdateItem, and playAudio creates a new player that starts
                        // the first clip from the beginning.
                        if (currentPos == position)
                        {
                            holderPost.txtPlayIcon.Text = Strings.GetString("Pause");
                            playAudio(objPost.Audios[0], holderPost);
                        }
                        else
                        {
                            holderPost.txtPlayIcon.Text = Strings.GetString("Play");

                            // Any other position stops audio that is still playing, and its clock,
                            // so toggling currentPos off and calling NotifyDataSetChanged stops
                            // playback.
                            if (mediaPlayer != null)
                            {
                                if (mediaPlayer.IsPlaying)
                                {
                                    mediaPlayer.Stop();
                                    update_timer.Stop();
                                    mediaPlayer.Release();
                                    mediaPlayer = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        holderPost.lytAudio.Visibility = ViewStates.Gone;
                    }
                    //Audio Part Over

                    // Video Part
                    if (objPost.VideoList != null && objPost.VideoList.Count > 0)
                    {
                        // Thumbnail names are relative, so the media host prefix is added; only
                        // the first video in the list is used here and in PlayVideo.
                        Console.Error.WriteLine("video thumbnail -->{0}", "http://api.mediahost.example/images/" + objPost.VideoList[0].VideoThumbnail);

                        Utils.SetRemoteImage(holderPost.videoThumbnail, "http://api.mediahost.example/images/" + objPost.VideoList[0].VideoThumbnail, false, false, ContextCompat.GetDrawable(context, Resource.Drawable.ic_user_placeholder), Utils.ThumbnailSize.XMedium);

                        // Setting the height to the screen width in pixels makes the video box
                        // square on a full-width row; the single image below does the same.
                        holderPost.lytVideo.LayoutParameters.Height = context.Resources.DisplayMetrics.WidthPixels;

                        holderPost.lytVideo.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        holderPost.lytVideo.Visibility = ViewStates.Gone;
                    }
                    // Video Part Over

                    //Comment Image

                    holderPost.imgPostLeft.Visibility = ViewStates.Gone;
                    // All four side images, including the left one just above, are hidden on every
                    // bind, and nothing in this adapter shows them again.
                    holderPost.imgPostRight.Visibility = ViewStates.Gone;
                    holderPost.imgPostTop.Visibility = ViewStates.Gone;
                    holderPost.imgPostBottom.Visibility = ViewStates.Gone;

                    // Exactly one image goes to the single ImageView, two or more go to the pager,
                    // and a null or empty list hides both.
                    if (objPost.Images != null && objPost.Images.Count > 0 && objPost.Images.Count == 1)
                    {
                        Console.Error.WriteLine("images count-->{0}", objPost.Images.Count + " ,path--> " + objPost.Images[0]);
                        holderPost.ImgViewPagerLayout.Visibility = ViewStates.Gone;
                        holderPost.CommentImg.Visibility = ViewStates.Visible;
                        var path = objPost.Images[0];
                        // Paths that already contain "http" are used as given; other paths are
                        // treated as relative names on the media host.
                        if(!path.Contains("http")){
                            path = "http://api.mediahost.example/images/" + objPost.Images[0];
                        
                        }
                        holderPost.CommentImg.LayoutParameters.Height = context.Resources.DisplayMetrics.WidthPixels;

                        Utils.SetRemoteImage(holderPost.CommentImg, path,false,false, ContextCompat.GetDrawable(context, Resource.Drawable.ic_user_placeholder));
                    }
                    else if (objPost.Images != null && objPost.Images.Count > 1)
                    {
                        holderPost.CommentImg.Visibility = ViewStates.Gone;
                        holderPost.ImgViewPagerLayout.Visibility = ViewStates.Visible;
                        if (objPost.Images.Count > 1 && objPost.Images != null)
                        {
                            // A new pager adapter is built on every bind from the activity's
                            // support FragmentManager, which again requires the context to be an
                            // ActivityPostDetailActivity.
                            global::Android.Support.V4.App.FragmentManager gallarymanager = ((ActivityPostDetailActivity)context).SupportFragmentManager;
                            PostDetailImagePaginationAdapter adapter = new PostDetailImagePaginationAdapter(gallarymanager, objPost.Images);
                            holderPost.viewPager.Adapter = adapter;
                            holderPost.circleIndicator.SetViewPager(holderPost.viewPager);
                            // Restores the page saved by viewPager_PageSelected, with a scroll
                            // animation.
                            holderPost.viewPager.SetCurrentItem(pagerPosition, true);
                        }
                        else
                        {
                            Console.Error.WriteLine("objPost.Images.Count is zero =====>" + objPost.Images.Count);
                        }
                    }
                    else
                    {
                        holderPost.CommentImg.Visibility = ViewStates.Gone;
                        holderPost.ImgViewPagerLayout.Visibility = ViewStates.Gone;
                    }

                    //Comment Image Over

                    holderPost.txtViewLikeCount.Text = objPost.LikeCount.ToString();
                    holderPost.txtViewCommentCount.Text = objPost.CommentCount.ToString();
                    // The same like drawable is used either way. The liked state is shown by
                    // Selected plus a tint in the top navigation colour, and the unliked state by
                    // clearing the tint.
                    holderPost.imgViewLikeImg.SetImageDrawable(likeDrawable);


                    if (objPost.IsLike)
                    {
                        holderPost.imgViewLikeImg.Selected = true;
                        Utils.SetLocalImage(context, Resource.Drawable.ic_like_active, holderPost.imgViewLikeImg);
                        holderPost.imgViewLikeImg.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                    }
                    else
                    {
                        holderPost.imgViewLikeImg.Selected = false;
                        Utils.SetLocalImage(context, Resource.Drawable.ic_like_active, holderPost.imgViewLikeImg);
                        holderPost.imgViewLikeImg.ClearColorFilter();
                    }
                    holderPost.itemPosition = position;

                    // The like views carry the holder itself as Tag, while the views below carry
                    // the int position; each handler casts Tag back to exactly that type.
                    holderPost.imgViewLikeImg.Tag = holder;
                    // Removing before adding keeps a single subscription when a recycled holder is
                    // bound again; the same pattern is used for each handler below.
                    holderPost.imgViewLikeImg.Click -= likePost_Click;
                    holderPost.imgViewLikeImg.Click += likePost_Click;

                    holderPost.lytLikeCount.Tag = holder;
                    holderPost.lytLikeCount.Click -= lytLikeCount_Click;
                    holderPost.lytLikeCount.Click += lytLikeCount_Click;



                    holderPost.txtPlayIcon.Tag = position;
                    holderPost.txtPlayIcon.Click -= txtPlayIcon_Click;
                    holderPost.txtPlayIcon.Click += txtPlayIcon_Click;

                    holderPost.imgMoreImage.Tag = position;
                    holderPost.imgMoreImage.Click -= imgMore_click;
                    holderPost.imgMoreImage.Click += imgMore_click;


                    holderPost.lytPlayVideo.Tag = position;
                    holderPost.lytPlayVideo.Click -= PlayVideo;
                    holderPost.lytPlayVideo.Click += PlayVideo;

                    holderPost.lytProfile.Tag = position;
                    holderPost.lytProfile.Click -= ProfileClick;
                    holderPost.lytProfile.Click += ProfileClick;

                    holderPost.lytCommentCount.Tag = position;
                    holderPost.lytCommentCount.Click -= CommentClick;
                    holderPost.lytCommentCount.Click += CommentClick;


                    // Saves the chosen page into pagerPosition for the next rebind.
                    holderPost.viewPager.PageSelected += viewPager_PageSelected;

                }
                catch (Exception ex)
                {
                    Utility.ExceptionHandler(this.Class.Name, "BindViewHolder-->ActivityListHolder", ex);
                }
            }
            else if (holder is CommentListHolder)
            {
                try
                {

                    // Comment rows sit one after the header, so position 1 maps to _items[0] and
                    // position 3 to _items[2].
                    CommentListHolder viewHolder = (CommentListHolder)holder;
                    CommentModel objCurrent = _items[position - View_Header];

                    // The name is first and last name joined by one space. A null User raises an
                    // exception here, which the catch below reports.
                    viewHolder.userNameTxt.Text = objCurrent.User.LocaleFirstName+" "+objCurrent.User.LocaleLastName;
                    viewHolder.UserCommentTxt.Text = objCurrent.Comment;
                    viewHolder.userCommentTimeTxt.Text = Utility.GetRelativeTimeComment(objCurrent.CommentDate.ToLocalTime());

                    // Without an image path, a placeholder is applied instead of a remote load.
                    if (!string.IsNullOrEmpty(objCurrent.User.ImagePath))
                    {
                        viewHolder.userDp.Visibility = ViewStates.Visible;
                        Utils.SetRemoteImage(viewHolder.userDp, objCurrent.User.ImagePath, true, true, ContextCompat.GetDrawable(context, Resource.Drawable.ic_user_placeholder));
                    }
                    else
                    {
                        Utils.SetPlaceHolder(context, viewHolder.userDp);
                    }

                    // The row position is stored, not the comment index; lytComment_Click
                    // subtracts View_Header again.
                    viewHolder.lytComment.Tag = position;
                    viewHolder.lytComment.Click -= lytComment_Click;
                    viewHolder.lytComment.Click += lytComment_Click;

                }
                catch (Exception ex)
                {
                    Utility.ExceptionHandler(this.Class.Name, "Comments->On BindViewHolder", ex);

                }


            }
            else
            {
                // Loader rows carry no data, so nothing is bound.
                LoaderHolder viewHolder = (LoaderHolder)holder;
            }
        }

        /// <summary>
        /// True only for the row just past the last comment, such as position 6 with 5 comments;
        /// callers check _items for null first because Count is read here.
        /// </summary>
        public bool isfooter(int position)
        {
            //returns true, when it reaches last item
            return position == _items.Count + View_Header;
        }


        void viewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            pagerPosition = e.Position;
        }


        /// <summary>
        /// Focus is requested first so that CurrentFocus, which is passed to ShowKeyboard, is the
        /// activity's comment box.
        /// </summary>
        void CommentClick(object sender, EventArgs e)
        {
            (context as ActivityPostDetailActivity).edtComment.RequestFocus();

            Utils.ShowKeyboard(context.CurrentFocus);
        }

        /// <summary>
        /// Builds a menu dialog for the post with hide, delete, report and share rows. Rows whose
        /// Commands flag is false are hidden, and the dialog is shown only when the post has a
        /// Commands object.
        /// </summary>
        void imgMore_click(object sender, EventArgs e)
        {
            try
            {

                ImageView imgMore = (ImageView)sender;

                int position = (int)imgMore.Tag;


                Post _item = objPost;

                // The dialog has no title bar and a transparent window, so only the dialog_more
                // layout is visible.
                Dialog dialog = new Dialog(context);
                dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
                dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
                dialog.SetContentView(Resource.Layout.dialog_more);
                if (_item.Commands != null)
                {

                    try
                    {

                        TextView txtHidePost = dialog.FindViewById<TextView>(Resource.Id.txtHidePost);
                        txtHidePost.SetTypeface(FontFactory.GetGothamMedium(context),global::Android.Graphics.TypefaceStyle.Normal);
                        LinearLayout lnHidePost = dialog.FindViewById<LinearLayout>(Resource.Id.lnHidePost);

                        if (_item.Commands != null && _item.Commands.CanHide == false)
                        {
                            lnHidePost.Visibility = ViewStates.Gone;
                        }

                        // On click it re-checks CanHide, then checks the network, dismisses the
                        // dialog and calls HidePost. With no network only a toast appears and the
                        // dialog stays open.
                        lnHidePost.Click += delegate
                        {
                            if (_item.Commands != null && _item.Commands.CanHide)
                            {
                                if (Utils.IsNetworkAvailable)
                                {
                                    try
                                    {
                                        // The dialog closes before the request starts, so a failed
                                        // reply is reported in an alert rather than in the menu.
                                        dialog.Dismiss();

                                        using (PostService objPostService = new PostService())
                                        {
                                            // The async lambda is posted to the UI thread, so code
                                            // after the awaited service call runs there and can
                                            // leave the screen or show an alert.
                                            context.RunOnUiThread(async () =>
                                            {
                                                JResponse hideResponse = await objPostService.HidePost(_item.Id);

                                                // Success is detected by the literal status
                                                // "Success". On success OnBackPressed leaves the
                                                // detail screen with the exit animation; otherwise
                                                // the status text is shown in an alert.
                                                if (hideResponse.Status == "Success")
                                                {
                                                    context.OnBackPressed();
                                                    Utils.ExitAnim(context);

                                                }
                                                else
                                                {
                                                    Utils.ShowAlert(context, string.Empty, "OK", string.Empty, null, hideResponse.Status);
                                                }
                                                LoadingIndicator.Instance.Dismiss();
                                            });
                                        }



                                    }
                                    catch (Java.Lang.Exception ex)
                                    {
                                        Console.Error.WriteLine("Exception in  response hide post-->" + ex.Message);
                                    }

                                }
                                else
                                {
                                    Utils.CustomToast(context, "Please check your internet Connection.");
                                }
                            }
                        };

                        TextView txtDeletePost = dialog.FindViewById<TextView>(Resource.Id.txtDeletePost);
                        txtDeletePost.SetTypeface(FontFactory.GetGothamMedium(context), global::Android.Graphics.TypefaceStyle.Normal);
                        LinearLayout lnDeletePost = dialog.FindViewById<LinearLayout>(Resource.Id.lnDeletePost);

                        if (_item.Commands != null && _item.Commands.CanDelete == false)
                        {
                            lnDeletePost.Visibility = ViewStates.Gone;
                        }

                        // Same flow as hiding, gated by CanDelete and calling DeletePost. A
                        // loading indicator is shown while the request runs and dismissed on both
                        // outcomes.
                        lnDeletePost.Click += delegate
                        {
                            if (_item.Commands != null && _item.Commands.CanDelete)
                            {
                                if (Utils.IsNetworkAvailable)
                                {
                                    try
                                    {
                                        dialog.Dismiss();

                                        using (PostService objPostService = new PostService())
                                        {
                                            context.RunOnUiThread(async () =>
                                            {

                                                LoadingIndicator.Instance.Show(context,context.Resources.GetString(Resource.String.please_wait));
                                                response = await objPostService.DeletePost(_item.Id);

                                                if (response.Status == "Success")
                                                {
                                                    context.OnBackPressed();
                                                    Utils.ExitAnim(context);
                                                    LoadingIndicator.Instance.Dismiss();

                                                }
                                                else
                                                {
                                                    LoadingIndicator.Instance.Dismiss();
                                                    Console.Error.WriteLine("Exception in deleting post-->" + response.ErrorMessage);
                                                }

                                            });
                                        }



                                    }
                                    catch (Exception ex)
                                    {
                                        Console.Error.WriteLine("Exception in  response deleting post-->" + ex.Message);
                                    }

                                }
                                else
                                {
                                    Utils.CustomToast(context, "Please check your internet Connection.");
                                }
                            }
                        };

                        // Same flow again, gated by CanBeFlagged and calling ReportPost; the
                        // status and result are logged before the check.
                        TextView txtReportPost = dialog.FindViewById<TextView>(Resource.Id.txtReportPost);
                        txtReportPost.SetTypeface(FontFactory.GetGothamMedium(context), global::Android.Graphics.TypefaceStyle.Normal);
                        LinearLayout lnReportPost = dialog.FindViewById<LinearLayout>(Resource.Id.lnReportPost);
                        if (_item.Commands != null && _item.Commands.CanBeFlagged == false)
                        {
                            lnReportPost.Visibility = ViewStates.Gone;
                        }
                        lnReportPost.Click += delegate
                        {
                            if (_item.Commands != null && _item.Commands.CanBeFlagged)
                            {
                                if (Utils.IsNetworkAvailable)
                                {
                                    try
                                    {
                                        dialog.Dismiss();

                                        using (PostService objPostService = new PostService())
                                        {
                                            context.RunOnUiThread(async () =>
                                            {

                                                LoadingIndicator.Instance.Show(context, context.Resources.GetString(Resource.String.please_wait));
                                                response = await objPostService.ReportPost(_item.Id);
                                                Console.Error.WriteLine("Report Post"+response.Status+ response.Result);
                                                if (response.Status == "Success")
                                                {
                                                    context.OnBackPressed();
                                                    Utils.ExitAnim(context);
                                                    LoadingIndicator.Instance.Dismiss();

                                                }
                                                else
                                                {
                                                    LoadingIndicator.Instance.Dismiss();
                                                    Console.Error.WriteLine("Exception in deleting post-->" + response.ErrorMessage);
                                                }

                                            });
                                        }



                                    }
                                    catch (Exception ex)
                                    {
                                        Console.Error.WriteLine("Exception in  response deleting post-->" + ex.Message);
                                    }

                                }
                                else
                                {
                                    Utils.CustomToast(context, "Please check your internet Connection.");
                                }
                            }
                        };
						TextView txtShare = dialog.FindViewById<TextView> (Resource.Id.txtShare);
						txtShare.SetTypeface(FontFactory.GetGothamMedium(context), global::Android.Graphics.TypefaceStyle.Normal);
						LinearLayout lnShare = dialog.FindViewById<LinearLayout> (Resource.Id.lnShare);
						// The share row only closes the dialog.
						lnShare.Click += delegate
						{
							dialog.Dismiss();
						};
						
                        // Runs only after every row and handler is set up; an exception while
                        // setting up the rows skips the Show call.
                        dialog.Show();
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        Utility.ExceptionHandler(this.Class.Name, "Dialog Creation error->", ex);
                    }


                }
           

            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "imgMore_Click", ex);
            }
        }

        /// <summary>
        /// Opens the profile settings screen with the shared enter animation.
        /// </summary>
        void LytCreateProfile_Click(object sender, EventArgs e)
        {
            context.StartActivity(typeof(ProfileSettingActivity));
            Utils.EnterAnim(context);
        }

        /// <summary>
        /// Opens the author's profile. The post's strBy value is passed as the "User" extra, while
        /// a comment row passes its user serialized to JSON under the same key.
        /// </summary>
        void ProfileClick(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytButton = (LinearLayout)sender;

                int position = (int)lytButton.Tag;


                if (objPost == null)
                {

                    return;
                }

                Intent postInfoIntent = new Intent(context, typeof(UserProfileActivity));
                postInfoIntent.PutExtra("User", objPost.strBy);
                context.StartActivity(postInfoIntent);
                Utils.EnterAnim(context);


            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "ProfileClick", ex);
            }
        }

        /// <summary>
        /// Any view type other than header and item gets the loader layout. Inflating with
        /// attachToRoot false leaves attaching the view to the RecyclerView.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = null;
            if (viewType == View_Header)
            {
                itemView = LayoutInflater.From(parent.Context).
                                   Inflate(Resource.Layout.item_activity_list, parent, false);
                return new ActivityListHolder(itemView, context);
            }
            else if (viewType == View_Item)
            {
                itemView = LayoutInflater.From(parent.Context).
                                   Inflate(Resource.Layout.layout_comment_list_item, parent, false);
                return new CommentListHolder(itemView, context);
            }
            else
            {
                itemView = LayoutInflater.From(parent.Context).
                                   Inflate(Resource.Layout.layout_loader_list_item, parent, false);
                return new LoaderHolder(itemView);
            }
        }

        /// <summary>
        /// Replaces both the list reference and the post, then rebinds every row; ItemCount reads
        /// _items, so the row count follows the new list.
        /// </summary>
        public void UpdateItem(List<CommentModel> _listComment, Post objPost)
        {
            try
            {

                _items = _listComment;

                this.objPost = objPost;

                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "UpdateItem", ex);
            }
        }

        /// <summary>
        /// Rebinds every row with the new post while keeping the comments; this also restarts audio
        /// when currentPos is set, as described at the post-row bind.
        /// </summary>
        public void UpdatePost(Post objPost)
        {
            try
            {
                this.objPost = objPost;

                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "UpdatePost", ex);
            }
        }

        /// <summary>
        /// Sends the opposite of the icon's current Selected state as the new like value. On a
        /// successful reply it updates the icon and count through holderPost.
        /// </summary>
        void likePost_Click(object sender, EventArgs e)
        {
            try
            {


                // With no network a toast is shown and no request is made.
                if (!Utils.IsNetworkAvailable)
                {
                    Utils.CustomToast(context, context.Resources.GetString(Resource.String.txton));
                    return;
                }

                ImageView imgLike = (ImageView)sender;

                Post _item = objPost;

                using (var objPostService = new PostService())
                {
                    objPostService.LikePost(_item.Id, !holderPost.imgViewLikeImg.Selected,true).ContinueWith(t =>
                    {
                        // The continuation is not tied to the UI thread, so view changes are
                        // posted back through RunOnUiThread.
                        context.RunOnUiThread(() =>
                        {
                            if (t.Result.Status == "Success")
                            {
                                // The new icon state comes from the IsLike flag of the post object
                                // captured at the tap. A liked post turns unselected and untinted;
                                // any other turns selected and tinted.
                                if (_item.IsLike)
                                {
                                    holderPost.imgViewLikeImg.Selected = false;
                                    Utils.SetLocalImage(context, Resource.Drawable.ic_like_active, holderPost.imgViewLikeImg);
                                    holderPost.imgViewLikeImg.ClearColorFilter();
                                }
                                else
                                {
                                    holderPost.imgViewLikeImg.Selected = true;
                                    Utils.SetLocalImage(context, Resource.Drawable.ic_like_active, holderPost.imgViewLikeImg);
                                    holderPost.imgViewLikeImg.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                                }
                                // The count comes from the server reply rather than being changed
                                // locally.
                                holderPost.txtViewLikeCount.Text = t.Result.Result.LikeCount.ToString();
                            }
                            else
                            {
                                Utils.CustomToast(context, t.Result.ErrorMessage);
                            }
                        });
                    });
                }
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "likePost_Click", ex);
            }
        }
        /// <summary>
        /// Opens the likers screen for this post by id, after the same network check as liking.
        /// </summary>
        void lytLikeCount_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lnLikeCount = (LinearLayout)sender;
                ActivityListHolder holder = (ActivityListHolder)lnLikeCount.Tag;

                if (!Utils.IsNetworkAvailable)
                {
                    Utils.CustomToast(context, context.Resources.GetString(Resource.String.txton));
                    return;
                }

                Post _item = objPost;


                // Send one object to DetailActivity
                var intent = new Intent(context, typeof(LikersActivity));
                intent.PutExtra("PostId", _item.Id);
                context.StartActivity(intent);
                Utils.EnterAnim(context);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "BtnLike_TouchUpInside", ex);
            }
        }

        /// <summary>
        /// Tapping the playing row sets currentPos to -1, and tapping another row sets it to that
        /// row. The rebind that follows starts or stops audio in OnBindViewHolder, not here.
        /// </summary>
        void txtPlayIcon_Click(object sender, EventArgs e)
        {
            try
            {
                TextView txtPlay = (TextView)sender;

                int position = (int)txtPlay.Tag;
                if (position == currentPos)
                {
                    currentPos = -1;
                }
                else
                {
                    currentPos = position;
                }
                NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "txtPlayIcon_Click", ex);
            }
        }

        /// <summary>
        /// Plays a clip from the media host for the given holder. It releases any previous player,
        /// prepares a new one asynchronously, starts it when prepared, drives the clock with
        /// update_timer and cleans up on completion.
        /// </summary>
        void playAudio(String strPath, ActivityListHolder holder)
        {
            try
            {



                // Releasing before replacing means a second play never leaves two players running;
                // the old clock is stopped as well.
                if (mediaPlayer != null)
                {
                    mediaPlayer.Release();
                    mediaPlayer = null;
                    update_timer.Stop();
                }

                // Reset leaves the new player idle, the state SetDataSource needs.
                mediaPlayer = new MediaPlayer();
                mediaPlayer.Reset();
                // Clip paths are relative names joined to the media host prefix.
                mediaPlayer.SetDataSource(context, global::Android.Net.Uri.Parse("http://api.mediahost.example/images/" + strPath));
                // Prepared off the UI thread; the Prepared handler below starts it and shows the
                // total time once ready.
                mediaPlayer.PrepareAsync();



                holder.progressBar.SecondaryProgress = 0;
                holder.txtPlayIcon.Text = Strings.GetString("Pause");

                // Duration formatting: 75000 ms gives "01:15", and 3725000 ms (1 h 2 min 5 s)
                // gives "01:02:05". Only clips of an hour or more get the hours field.
                mediaPlayer.Prepared += (sender, e) =>
                {
                    string answer = null;
                    context.RunOnUiThread(() =>
                    {
                        TimeSpan t = TimeSpan.FromMilliseconds(mediaPlayer.Duration);
                        if (t.Hours > 0)
                        {
                            answer = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                            t.Hours,
                                            t.Minutes,
                                            t.Seconds);
                        }
                        else
                        {
                            answer = string.Format("{0:D2}:{1:D2}",
                                           t.Minutes,
                                           t.Seconds);
                        }
                      

                    });
                    // SecondaryProgress fills the whole bar, and Max equals Duration in
                    // milliseconds, so Progress in the timer is set in milliseconds too.
                    holder.progressBar.SecondaryProgress = mediaPlayer.Duration;
                    holder.progressBar.Max = mediaPlayer.Duration;
                    holder.txtStopTime.Text = answer;
                    mediaPlayer.Start();
                };

                // The interval is set to 1000 ms below, so the timer ticks once a second; Duration
                // is read only once the player is prepared.
                update_timer = new System.Timers.Timer();
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the views are
                // updated through RunOnUiThread.
                update_timer.Elapsed += (sender, e) =>
                {
                    context.RunOnUiThread(() =>
                    {
                        // A tick queued before the player was released finds none.
                        if (mediaPlayer == null)
                            return;
                        string elapsedTime = null;
                        // Same format as the total time; for example, 61500 ms shows "01:01".
                        TimeSpan t = TimeSpan.FromMilliseconds(mediaPlayer.CurrentPosition);
                        if (t.Hours > 0)
                        {
                            elapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                            t.Hours,
                                            t.Minutes,
                                            t.Seconds);
                        }
                        else
                        {
                            elapsedTime = string.Format("{0:D2}:{1:D2}",
                                           t.Minutes,
                                           t.Seconds);
                        }
                        holder.txtStartTime.Text = elapsedTime;
                        // Progress is in milliseconds against Max = Duration, so 30000 of 120000
                        // fills a quarter of the bar.
                        holder.progressBar.Progress = mediaPlayer.CurrentPosition;
                    });

                };

                // Enabled and Start both start the same timer, and the first tick comes one second
                // after this.
                update_timer.Interval = 1000;
                update_timer.Enabled = true;
                update_timer.Start();
                holder.progressBar.Progress = 0;

                mediaPlayer.Completion += (sender, e) =>
                {

                    // The clock stops with playback and the player is released, and no position is
                    // active any more, so the next play tap starts the clip again in a new player.
                    currentPos = -1;
                    update_timer.Stop();
                    mediaPlayer.Release();
                    mediaPlayer = null;
                    holder.txtPlayIcon.Text = Strings.GetString("Play");
                };

            }
            catch (Exception ex)
            {
                Console.WriteLine("Media Player Exception" + ex.Message);
            }

        }

        /// <summary>
        /// Opens the profile of the comment's author; position minus View_Header gives the comment
        /// index.
        /// </summary>
        void lytComment_Click(object sender, EventArgs e)
        {
            try
            {
                LinearLayout lytComment = (LinearLayout)sender;

                int position = (int)lytComment.Tag;

                Intent postInfoIntent = new Intent(context, typeof(UserProfileActivity));
                // The user object is serialized with Json.NET under the "User" extra.
                postInfoIntent.PutExtra("User", JsonConvert.SerializeObject(_items[position - View_Header].User));
                context.StartActivity(postInfoIntent);
                Utils.EnterAnim(context);


            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "lytComment_Click", ex);
            }
        }


        /// <summary>
        /// Opens the first video of the post in the player screen; currentPos is left alone, so the
        /// next bind of the header starts no audio.
        /// </summary>
        void PlayVideo(object sender, EventArgs e)
        {

            try
            {

                RelativeLayout lytButton = (RelativeLayout)sender;


                // This local refers to the post, not to a comment.
                Post _item = objPost;
                // Indexing [0] needs a non-empty VideoList; a null or empty list raises an
                // exception, which the catch below reports.
                if (_item.VideoList[0] != null)
                {
                    var intent = new Intent(context, typeof(PostVideoPlayerActivity));
                    intent.PutExtra("VideoUri", objPost.VideoList[0].VideoUrl);
                    context.StartActivity(intent);


                }
                else
                {
                    // Alert shown when the first entry is null, with the url-not-available text
                    // and an OK button.
                    Utils.ShowAlert(context, string.Empty, context.Resources.GetString(Resource.String.url_not_available), string.Empty, null, context.Resources.GetString(Resource.String.ok));
                }


            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "PlayVideo", ex);

            }

        }
    }
}
