/*
 * Shows the user's message threads in a list, with a loader and an empty-state view, and refreshes
 * the list as the server is polled. OnCreate finds the views, styles them and the toolbar, binds
 * any threads already stored, then starts the timer. Each tick calls LoadAPI on a pool thread, and
 * LoadAPI hands BindData to the UI thread. _lstMessageThread is the same list object the adapter
 * holds, so BindData refills it in place. The timer stops in OnPause and restarts in OnResume.
 * Both the up arrow and the back key finish the activity with an exit animation.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Util;
using Android.Support.V7.Widget.Helper;
using System.Timers;
using Android.Graphics;

namespace CalvaZo.Android
{
    /// <summary>
    /// Lists message threads from the local database and polls the server every 3 seconds. Each
    /// answered poll rebinds the list from the database.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MessageThreadActivity : BaseActivity
    {
        global::Android.Support.V7.Widget.Toolbar toolbar;

        private ListView messageThreadListView;

        /// <summary>
        /// This instance is passed to the adapter, so BindData refills it in place. Assigning a new
        /// list here would leave the adapter showing the old one.
        /// </summary>
        List<ChatThread> _lstMessageThread = new List<ChatThread>();

        private LinearLayout lyt_EmptyView;

        private TextView txt_EmptyView;

        private ImageView imgEmptyView;

        private MessageThreadsAdapter messageThreadAdapter;

        /// <summary>
        /// A System.Timers.Timer, whose Elapsed event fires on a thread-pool thread rather than the
        /// UI thread.
        /// </summary>
        Timer timer;

        private LinearLayout lytLoader;

        public MessageThreadActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.message_thread);

                toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
                messageThreadListView = FindViewById<ListView>(Resource.Id.messageThreadListView);
                lyt_EmptyView = FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
                imgEmptyView = FindViewById<ImageView>(Resource.Id.imgEmptyView);
                txt_EmptyView = FindViewById<TextView>(Resource.Id.txt_EmptyView);
                lytLoader = FindViewById<LinearLayout>(Resource.Id.lytLoader);
                // The loader stays visible until BindData runs: at once with cached threads, else
                // on the first poll the server answers.
                lytLoader.Visibility = ViewStates.Visible;

                txt_EmptyView.Text = this.Resources.GetString(Resource.String.NoMessages);
                txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
                txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);

                Utils.SetLocalImage(this, Resource.Drawable.msg_thread_listempty, imgEmptyView);
                // Tinted with the toolbar background colour, to match the empty-state text.
                imgEmptyView.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
                Utils.SetLocalImage(this, Resource.Drawable.msg_thread_listempty, imgEmptyView);
                SetUpActionBar();
                if (SQLClient<ChatThread>.Instance.GetAll().Count > 0)
                {
                    BindData();
                }
                // Started after the first bind, so the first poll runs about three seconds after
                // creation.
                SetTimer();
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "OnCreate", e);
            }
        }
        void SetUpActionBar()
        {

            try
            {
                toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
                toolbar.SetTitleTextColor(Utils.TopNavBarForegroundColor);
                // This call has to come before any use of SupportActionBar, which is null until
                // then.
                SetSupportActionBar(toolbar);
                SupportActionBar.Title = this.Resources.GetString(Resource.String.MessageCenter);
                SupportActionBar.SetHomeButtonEnabled(true);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_arrow_back);
                Utils.EditToolbar(toolbar, this);
            }
            catch (Exception ex)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetUpActionBar", ex);
            }
        }

        /// <summary>
        /// Changes views, so it must run on the UI thread; LoadAPI reaches it through
        /// RunOnUiThread.
        /// </summary>
        public void BindData()
        {
            try
            {
                // Newest first, by LastMessageDate. The list is always reloaded from the database
                // rather than taken from the server reply, into the list the adapter shows.
                _lstMessageThread.Clear();
                _lstMessageThread.AddRange(SQLClient<ChatThread>.Instance.GetAll().OrderByDescending(x => x.LastMessageDate));

                lytLoader.Visibility = ViewStates.Gone;
                // After each bind, exactly one of the empty view and the list is visible.
                if (_lstMessageThread.Count == 0)
                {
                    lyt_EmptyView.Visibility = ViewStates.Visible;
                    messageThreadListView.Visibility = ViewStates.Gone;
                }
                else
                {
                    lyt_EmptyView.Visibility = ViewStates.Gone;
                    messageThreadListView.Visibility = ViewStates.Visible;
                    // The adapter is attached once; later binds refresh its rows, so the scroll
                    // position stays.
                    if (messageThreadAdapter == null)
                    {
                        messageThreadAdapter = new MessageThreadsAdapter(this, _lstMessageThread);
                        messageThreadListView.Adapter = messageThreadAdapter;
                    }
                    else
                    {
                        messageThreadAdapter.NotifyDataSetChanged();
                    }
                }

            }
            catch (Exception e)
            {
                // Errors are logged under the name DataVisibilityCheck, not BindData.
                Utility.ExceptionHandler(this.Class.Name, "DataVisibilityCheck", e);
            }
        }

        public void SetTimer()
        {
            try
            {
                timer = new Timer();
                // The interval is 3000 ms. AutoReset keeps its default of true, so ticks repeat
                // until Stop is called.
                timer.Interval = 3000;
                timer.Start();
                timer.Elapsed += (a, b) =>
                {
                    // The returned task is not awaited, so the next tick fires on schedule whether
                    // or not this request has finished. Requests can therefore run side by side.
                    LoadAPI();
                };
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "SetTimer", e);
            }
        }

        /// <summary>
        /// Runs on the timer's pool thread. Failures from GetThread are caught and logged here
        /// instead of escaping the timer callback.
        /// </summary>
        public async Task LoadAPI()
        {
            try
            {
                List<ChatThread> objChatThreads = await new ChatService().GetThread();
                // A null reply (a failed poll) leaves the screen as it is; an empty one binds too,
                // so the empty view replaces the loader.
                if (objChatThreads != null)
                {
                    // Android views may only be changed on the UI thread, so BindData is
                    // marshalled there.
                    RunOnUiThread(() =>
                    {
                        BindData();
                    });
                }
            }
            catch (Exception e)
            {
                Utility.ExceptionHandler(this.Class.Name, "LoadAPI", e);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The timer is null if OnCreate threw before reaching SetTimer.
            if (timer != null)
            {
                timer.Stop();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume also runs right after OnCreate, when the timer is already running; Start
            // then has no further effect.
            if (timer != null)
            {
                timer.Start();
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every menu item, including the toolbar's up arrow, is handled as back. Returning
            // true marks the selection as handled.
            OnBackPressed();
            return true;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            this.Finish();
            Utils.ExitAnim(this);
        }
    }
}
