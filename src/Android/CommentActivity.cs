using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V7.Widget;
using Newtonsoft.Json;

namespace CalvaZo.Android
{
	/// <summary>
	/// The comments of one post (extra "Post", the post as JSON), oldest first, with a "load
	/// older" row at the top that CommentsRecyclerAdapter shows and that calls LoadAPI, and a box
	/// to add a comment of at most 200 characters (the service stores the post with its new count
	/// and announces it).
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class CommentActivity : BaseActivity
	{
		global::Android.Support.V7.Widget.Toolbar toolbar;
		RecyclerView recyclerComments;
		LinearLayoutManager manager;
		CommentsRecyclerAdapter adapter;
		EditText edtComment;
		TextView txtIconSend, txtEmptyView;
		LinearLayout lytLoader, lytEmptyView;
		Post _post;
		List<CommentModel> _listComment = new List<CommentModel> ();
		bool IsApiInProgress;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			try {
				SetContentView (Resource.Layout.activity_comment);

				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				recyclerComments = FindViewById<RecyclerView> (Resource.Id.recyclerComments);
				edtComment = FindViewById<EditText> (Resource.Id.edtComment);
				txtIconSend = FindViewById<TextView> (Resource.Id.txtIconSend);
				lytLoader = FindViewById<LinearLayout> (Resource.Id.lyt_loader);
				lytEmptyView = FindViewById<LinearLayout> (Resource.Id.lytEmptyView);
				txtEmptyView = FindViewById<TextView> (Resource.Id.txtEmptyView);

				txtIconSend.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtIconSend.SetTextColor (Utils.TopNavBackgroundColorAlpha);
				txtIconSend.Text = Strings.GetString ("Send");
				txtIconSend.Enabled = false;
				edtComment.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtEmptyView.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtEmptyView.SetTextColor (Utils.TopNavBackgroundColor);
				txtEmptyView.Text = Resources.GetString (Resource.String.comment_empty);
				lytEmptyView.Visibility = ViewStates.Gone;
				lytLoader.Visibility = ViewStates.Visible;

				manager = new LinearLayoutManager (this);
				recyclerComments.SetLayoutManager (manager);

				_post = JsonConvert.DeserializeObject<Post> (Intent.GetStringExtra ("Post"));

				SetUpActionBar ();
				LoadAPI (APIGetType.FirstTime);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = Resources.GetString (Resource.String.comment_title);
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Fetches the post's comments: the first load all of them, load more (the adapter's
		/// "load older" row) those older than the oldest shown, refresh those newer than the
		/// newest. Pages are merged by comment id and kept oldest first. When load more brings
		/// nothing new the adapter hides its "load older" row.
		/// </summary>
		public async Task LoadAPI (APIGetType getType)
		{
			if (IsApiInProgress || _post == null) {
				return;
			}
			try {
				IsApiInProgress = true;
				long ticks = 0;
				if (_listComment.Count > 0 && getType == APIGetType.LoadMore) {
					ticks = _listComment.Min (x => x.CommentDate).Ticks;
				} else if (_listComment.Count > 0 && getType == APIGetType.PullToRefresh) {
					ticks = _listComment.Max (x => x.CommentDate).Ticks;
				}

				List<CommentModel> comments = null;
				if (Utils.IsNetworkAvailable) {
					using (var service = new PostService ()) {
						comments = await service.GetComments (getType, OrderType.Asc, ticks, _post.Id);
					}
				}
				int previousCount = _listComment.Count;
				if (comments != null) {
					if (getType == APIGetType.FirstTime) {
						_listComment = comments.OrderBy (x => x.CommentDate).ToList ();
					} else {
						_listComment = _listComment.Where (x => !comments.Any (c => c.CommentId == x.CommentId))
							.Concat (comments).OrderBy (x => x.CommentDate).ToList ();
					}
				}
				BindData (getType, previousCount);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "LoadAPI", ex);
			}
			IsApiInProgress = false;
		}

		void BindData (APIGetType getType, int previousCount)
		{
			try {
				lytLoader.Visibility = ViewStates.Gone;
				if (_listComment.Count == 0) {
					recyclerComments.Visibility = ViewStates.Gone;
					lytEmptyView.Visibility = ViewStates.Visible;
					return;
				}
				recyclerComments.Visibility = ViewStates.Visible;
				lytEmptyView.Visibility = ViewStates.Gone;
				if (adapter == null) {
					adapter = new CommentsRecyclerAdapter (this, _listComment);
					recyclerComments.SetAdapter (adapter);
				} else {
					if (getType == APIGetType.LoadMore && previousCount == _listComment.Count) {
						adapter.hideLoader = true;
					}
					adapter.UpdateItem (_listComment);
				}
				// Newest at the bottom: the first load and a new comment scroll there.
				if (getType != APIGetType.LoadMore) {
					recyclerComments.ScrollToPosition (adapter.ItemCount - 1);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			txtIconSend.Click += TxtIconSend_Click;
			edtComment.TextChanged += EdtComment_TextChanged;
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			txtIconSend.Click -= TxtIconSend_Click;
			edtComment.TextChanged -= EdtComment_TextChanged;
		}

		void EdtComment_TextChanged (object sender, global::Android.Text.TextChangedEventArgs e)
		{
			try {
				if (edtComment.Text.Length > 0) {
					txtIconSend.Enabled = true;
					txtIconSend.SetTextColor (Utils.TopNavBackgroundColor);
				} else {
					txtIconSend.Enabled = false;
					txtIconSend.SetTextColor (Utils.TopNavBackgroundColorAlpha);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "EdtComment_TextChanged", ex);
			}
		}

		/// <summary>
		/// Sends the trimmed comment; over 200 characters only an alert is shown and the text
		/// stays in the box. The list is then loaded again so the new comment appears.
		/// </summary>
		async void TxtIconSend_Click (object sender, EventArgs e)
		{
			try {
				if (!Utils.IsNetworkAvailable) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.Network_error));
					return;
				}
				string strComment = edtComment.Text;
				if (string.IsNullOrEmpty (strComment)) {
					return;
				}
				if (strComment.Length > 200) {
					Utils.ShowAlert (this, Resources.GetString (Resource.String.Mo_solar_1547_emailverfied_alert_title),
						Resources.GetString (Resource.String.Mo_solar_1547_comment_alert), null, null, Resources.GetString (Resource.String.Mo_solar_1547_feed_ok));
					return;
				}
				if (string.IsNullOrWhiteSpace (strComment)) {
					Utils.CustomToast (this, Resources.GetString (Resource.String.Mo_Solar_1547_comment));
					return;
				}
				edtComment.Text = string.Empty;
				Utils.HideKeyboard (edtComment);
				using (PostService service = new PostService ()) {
					await service.PostComment (_post.Id, strComment.Trim ());
				}
				// Read again whole, so the new comment shows whatever the clocks of phone and server.
				await LoadAPI (APIGetType.FirstTime);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "TxtIconSend_Click", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				if (item.ItemId == global::Android.Resource.Id.Home) {
					OnBackPressed ();
					return true;
				}
				return base.OnOptionsItemSelected (item);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "OnOptionsItemSelected", ex);
				return base.OnOptionsItemSelected (item);
			}
		}

		public override void OnBackPressed ()
		{
			Utils.HideKeyboard (edtComment);
			base.OnBackPressed ();
			Utils.ExitAnim (this);
		}
	}
}
