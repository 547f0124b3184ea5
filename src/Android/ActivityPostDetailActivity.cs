/*
 * Shows one post with its comment thread and lets the user add comments. OnCreate finds the post
 * in the local SQL store by the "PostId" extra, falling back to JSON in the "Post" extra, and
 * starts the first fetch; LoadAPI fetches comments, and BindData sorts them and feeds the adapter.
 * Three paths call LoadAPI: the scroll listener's LoadMore, the polling timer and a sent comment,
 * and all of them share IsApiInProgress, loadComplete and previousCount. OnResume attaches the
 * input handlers and starts the timer; OnPause removes them and discards the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views.InputMethods;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Android.Util;

using Android.Text;
using Android.Views;

using Newtonsoft.Json;

using System.Timers;
using System.Threading;

using Android.Content.Res;
using Android.Support.V4.Content;

using Android.Text.Util;
using Android.Graphics;

namespace CalvaZo.Android
{
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	public class ActivityPostDetailActivity : BaseActivity
	{

		global::Android.Support.V7.Widget.Toolbar toolbar;
		string Id;
		Post _post;

		TextView txtSendIcon;
		public EditText edtComment;
		/// <summary>
		/// IsApiInProgress is true for the length of one fetch; loadComplete is set by BindData
		/// once a fetch returns as many comments as the one before.
		/// </summary>
		public bool IsApiInProgress, loadComplete;
		/// <summary>
		/// The comment count of the last finished fetch; it is -1 until one completes.
		/// </summary>
		public int previousCount = -1;

		private RecyclerView recyclerView;
		public List<CommentModel> _listComment;
		private LinearLayoutManager manager;

		public ActivityPostDetailAdapter activityPostDetailAdapter;
		RecyclerEndlessScrollListener scrollListener;

		LinearLayout lyt_Loader;
		System.Timers.Timer timer;
		/// <summary>
		/// Tells OnResume whether to create and start the polling timer.
		/// </summary>
		bool IsTimerStarted = true;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			try {
				base.OnCreate (savedInstanceState);
				SetContentView (Resource.Layout.activity_post_detail);

				//ToolBar
				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
				//RecyclerView
				recyclerView = FindViewById<RecyclerView> (Resource.Id.recyclerView);
				//Manager
				manager = new LinearLayoutManager (this);
				//Textview
				txtSendIcon = FindViewById<TextView> (Resource.Id.txtIconSend);
				txtSendIcon.SetTypeface (FontFactory.GetFontAwesome (this), TypefaceStyle.Normal);
				txtSendIcon.SetTextColor (Utils.TopNavBackgroundColorAlpha);
				txtSendIcon.Text = Strings.GetString ("Send");
				//Scroll Listener
				scrollListener = new RecyclerEndlessScrollListener (manager,null,this);
				//Edittext
				edtComment = FindViewById<EditText> (Resource.Id.edtComment);
				edtComment.SetTypeface (FontFactory.GetGothamLight (this),TypefaceStyle.Normal);
				//Loader
				lyt_Loader = FindViewById<LinearLayout> (Resource.Id.lyt_loader);
				lyt_Loader.Visibility = ViewStates.Visible;
				//Recyler SetProperties
				recyclerView.SetLayoutManager (manager);
				recyclerView.AddOnScrollListener (scrollListener);
				//GetStringExtras Id
				Id = this.Intent.GetStringExtra ("PostId").ToString();
				//GetPost  
				_post = SQLClient<Post>.Instance.GetById (Id);
				//CheckPost
				if (_post == null) {
					// Used when the post is not stored locally, so the caller passes the whole
					// post as JSON.
					_post = JsonConvert.DeserializeObject <Post> (this.Intent.GetStringExtra ("Post"));
				}
				//SetToolbar
				SetUpActionBar ();
				//InitConfig 
				Init (_post);
				//ScrollEvent
				scrollListener.LoadMore += (a) => {
					LoadAPI (APIGetType.LoadMore);
				};
				//PostChangeEvent
				PostService.OnPostChange += PostService_OnPostChange;
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "OnCreate", e);
			}
		}

		public void Init(Post post){
			LoadAPI(APIGetType.FirstTime);
		}

		/// <summary>
		/// Guarded by IsApiInProgress so scroll, timer and send cannot overlap a fetch; once
		/// loadComplete is set only the refreshes (timer and send) still run.
		/// </summary>
		public async Task LoadAPI(APIGetType getType){
			if (IsApiInProgress == false) {
				if (loadComplete == false || getType == APIGetType.PullToRefresh) {
					IsApiInProgress = true;
					try {

						long ticks = 0;

						// The ticks bound depends on the call: LoadMore passes the oldest loaded
						// comment date, PullToRefresh the newest, and a first load or empty list
						// passes 0. With comments at ticks 100 and 500, LoadMore sends 100 and a
						// refresh sends 500.
						if (_listComment != null && _listComment.Count > 0 && getType == APIGetType.LoadMore) {
							ticks = _listComment.Min (x => x.CommentDate).Ticks;
						} else if (_listComment != null && _listComment.Count > 0 && getType == APIGetType.PullToRefresh) {
							ticks = _listComment.Max (x => x.CommentDate).Ticks;

							// The timer is paused for a refresh so no tick fires mid-fetch; the
							// finally block starts it again.
							if (timer != null) {
								timer.Stop();
								IsTimerStarted = true;

							}
						}

						using (var service = new PostService ()) {
							// The fetched list replaces _listComment outright; it is not merged
							// with the comments already shown.
							_listComment = await service.GetComments(APIGetType.FirstTime,OrderType.Asc,ticks,_post.Id);
						}

						ticks = 0;

						// A post without comments is shown too; a failed load gives an empty list.
						if (_listComment != null && _post != null) {
							BindData ();
							lyt_Loader.Visibility = ViewStates.Gone;
						}
						previousCount = _listComment.Count;
					} catch (Exception e) {
						Utility.ExceptionHandler (Class.Name, "LoadAPI", e);
					} finally {
						// A failed fetch restarts the timer too, so polling goes on.
						if (timer != null) {
							timer.Start ();
						}
						IsApiInProgress = false;
					}
				}
			}
		}

		public void SetTimer(){
			try {
				if (timer == null) {

					timer = new System.Timers.Timer ();
					// The interval is in milliseconds, so a CommentTimerInterval of 10 gives a
					// tick every 10000 ms. An existing timer keeps its interval and is just
					// restarted.
					timer.Interval = Utility.CommentTimerInterval*1000;
				}
				timer.Start ();
				// The handler is added on every call; reusing a timer would add duplicates, which
				// OnPause avoids by discarding it. It runs on a pool thread, so the load, which
				// binds the list, is run on the UI thread.
				timer.Elapsed += (object sender, ElapsedEventArgs e) => {
					// Skipping a tick while a fetch runs keeps ticks from queueing loads; LoadAPI
					// checks the flag again on the UI thread.
					if (IsApiInProgress == false) {
						RunOnUiThread (() => LoadAPI (APIGetType.PullToRefresh));
					}
				};
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "SetTimer", e);
			}
		}

		public void BindData(){
			try {
				// Sorted oldest first, so the adapter gets ascending dates whatever order the
				// service returned.
				_listComment = _listComment.OrderBy(x=>x.CommentDate).ToList();
				if (_listComment != null && _post != null) {
					// The first bind creates and attaches the adapter; later binds only update it.
					if (activityPostDetailAdapter == null) {
						activityPostDetailAdapter = new ActivityPostDetailAdapter (this, _post, _listComment);
						recyclerView.SetAdapter (activityPostDetailAdapter);
					} else {
						// previousCount still holds the last fetch's count here, because LoadAPI
						// updates it after BindData. For example, 20 then 25 comments keeps
						// loading on, while 20 then 20 sets loadComplete and stops LoadMore.
						if(previousCount != _listComment.Count) {
							loadComplete = false;
						} else {
							loadComplete = true;
						}
						activityPostDetailAdapter.UpdateItem (_listComment, _post);
					}
				}
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "BindData-->", e);
			}
		}

		private void SetUpActionBar(){
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar (toolbar);
				// The toolbar title is the post title, and the up arrow is enabled to act as back.
				SupportActionBar.Title = _post.Title;
				SupportActionBar.SetHomeButtonEnabled(true);
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back_arrow);
				Utils.EditToolbar (toolbar,this);
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "SetUpActionBar", e);
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			// Handlers are added here and removed in OnPause, so each is attached once while the
			// screen is visible.
			txtSendIcon.Click += txtSendIcon_Click;
			edtComment.TextChanged += edtComment_TextChaged;
			if (IsTimerStarted) {
				SetTimer ();
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			PostService.OnPostChange -= PostService_OnPostChange;
			// A clip still playing stops with the screen, and its clock and player go too.
			if (activityPostDetailAdapter != null && activityPostDetailAdapter.mediaPlayer != null) {
				activityPostDetailAdapter.mediaPlayer.Stop ();
				activityPostDetailAdapter.update_timer.Stop ();
				activityPostDetailAdapter.mediaPlayer.Release ();
				activityPostDetailAdapter.mediaPlayer = null;
			}
		}

		protected override void OnPause ()
		{
			base.OnPause ();
			txtSendIcon.Click -= txtSendIcon_Click;
			edtComment.TextChanged -= edtComment_TextChaged;
			// Stopping and dropping the timer halts polling while paused; OnResume builds a new
			// one.
			if (timer != null) {
				timer.Stop();
				timer = null;
			}
		}

		void edtComment_TextChaged (object sender, global::Android.Text.TextChangedEventArgs e)
		{
			try {
				// Send is enabled only while the box has text, and its colour switches between the
				// full and the faded nav colour to match.
				if (e.Text.Count () > 0) {
					txtSendIcon.Enabled = true;
					txtSendIcon.SetTextColor (Utils.TopNavBackgroundColor);
				} else {
					txtSendIcon.Enabled = false;
					txtSendIcon.SetTextColor (Utils.TopNavBackgroundColorAlpha);
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (Class.Name, "edtComment_TextChanged", ex);
			}
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			try {
				var key = item.ItemId;

				switch (key) {
				case global::Android.Resource.Id.Home:
					OnBackPressed ();
					return true;
				default:
					break;
				}

				return base.OnOptionsItemSelected (item);
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "OnOptionsItemSelected", e);
				return base.OnOptionsItemSelected (item);
			}
		}

		async void txtSendIcon_Click (object sender, EventArgs e)
		{
			try {
				if (Utils.IsNetworkAvailable == false) {
					Utils.CustomToast (this, this.Resources.GetString (Resource.String.Network_error));
					return;
				}
				string strComment = edtComment.Text;
				if (string.IsNullOrEmpty (strComment) || Utils.IsNetworkAvailable == false) {
					return;
				}
				// Comments longer than 200 characters get an alert and are not sent.
				// Whitespace-only text passes the empty check above but gets a toast below
				// instead.
				if (strComment.Length > 200) {
					Utils.ShowAlert (this, this.Resources.GetString (Resource.String.Mo_solar_1547_emailverfied_alert_title),
						this.Resources.GetString (Resource.String.Mo_solar_1547_comment_alert), null, null, this.Resources.GetString (Resource.String.Mo_solar_1547_feed_ok));
				} else {
					if (!string.IsNullOrWhiteSpace (strComment)) {
						using (PostService Service = new PostService ()) {
							// The trimmed text is posted first; only then is the box cleared and a
							// refresh run, which bypasses loadComplete so the new comment appears.
							await Service.PostComment (_post.Id, strComment.Trim());
						}
						edtComment.Text = string.Empty;
						LoadAPI (APIGetType.PullToRefresh);
					} else {
						Utils.CustomToast (this, this.Resources.GetString (Resource.String.Mo_Solar_1547_comment));
					}
				}
			} catch (Exception ex) {
				Utility.ExceptionHandler (Class.Name, "txtSendIcon_Click", ex);
			}
		}

		public override void OnBackPressed ()
		{
			try {
				Utils.HideKeyboard (edtComment);
				base.OnBackPressed ();
				this.Finish ();
				Utils.ExitAnim (this);
			} catch (Exception e) {
				Utility.ExceptionHandler (Class.Name, "OnBackPressed", e);
			}
		}

		private void PostService_OnPostChange(Post post){
			try{
				// Updates only this screen's post, once loaded; the adapter is assumed to exist,
				// else the catch logs it.
				if(_post != null && _post.Id == post.Id){
					_post = post;
					activityPostDetailAdapter.UpdatePost(post);
				}
			}catch(Exception e){
				Utility.ExceptionHandler (Class.Name, "PostService_OnPostChange", e);
			}
		}
	}
}
