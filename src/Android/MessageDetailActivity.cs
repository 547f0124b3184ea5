/*
 * Shows one chat thread with a single user as a list of messages from the local SQL store, with a
 * date row at the start of each day's messages. The thread id comes from the launching intent, or
 * else from the thread list fetched through ChatService and matched on the user's id. BindData
 * rebuilds the flat row list and hands it to the adapter. A timer refetches the thread's messages
 * and rebinds on the UI thread. OnResume and OnPause attach and detach the view handlers and start
 * and stop the timer, and a floating date label follows touch scrolling.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V4.View;
using Android.Text;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using System.Timers;
using System.Linq;
using Android.Support.V7.View;
using Android.Support.V7.Widget;
using Android.Graphics.Drawables.Shapes;
using Newtonsoft.Json;
using System.Reactive.Linq;

namespace CalvaZo.Android
{
	/// <summary>
	/// Portrait only; AdjustResize shrinks the window when the keyboard opens so the input row
	/// stays visible.
	/// </summary>
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustResize)]
	public class MessageDetailActivity : BaseActivity
	{
		#region Global Variables
		global::Android.Support.V7.Widget.Toolbar toolbar;
		TextView txtSend, txtDate;
		EditText edtMsg;
		/// <summary>
		/// Messages of the current thread sorted by creation date, replaced on each BindData.
		/// </summary>
		List<ChatMessage> _lstChatMsg;
		System.Timers.Timer timer;
		LinearLayout lytDateSection;
		/// <summary>
		/// Flat rows for the adapter: one Date row, then that day's Message rows, for each day in
		/// turn.
		/// </summary>
		List<MessageDetail> lstCustomChatMessage = new List<MessageDetail>();
		/// <summary>
		/// Stays null until it comes from the intent or from GetRecentThread.
		/// </summary>
		string MessageThreadId;
		By objUser;
		bool IsApiInProgress;
		/// <summary>
		/// True while the floating date label is shown during a touch scroll.
		/// </summary>
		bool IsDateViewShown;
		ListView listView;
		MessageDetailAdapter adapter;
		/// <summary>
		/// scrolly is the pixel top of the first visible child; PreviousContentOffset holds its
		/// value from the previous scroll event.
		/// </summary>
		int PreviousContentOffset, scrolly;
		Animation animHint1, animHint2;
		/// <summary>
		/// Millisecond component (0 to 999) of the clock when the last touch scroll began, not a
		/// full timestamp.
		/// </summary>
		int lastIdleTime;
		#endregion
		protected override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				SetContentView(Resource.Layout.layout_message_detail);
				toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
				txtSend = FindViewById<TextView>(Resource.Id.txtSend);
				edtMsg = FindViewById<EditText>(Resource.Id.edtMsg);
				listView = FindViewById<ListView>(Resource.Id.listView);
				txtSend.SetTypeface(FontFactory.GetFontAwesome(this), TypefaceStyle.Normal);
				edtMsg.SetTypeface(FontFactory.GetGothamLight(this), TypefaceStyle.Normal);
				txtSend.SetTextColor(Utils.TopNavBackgroundColor);
				txtSend.Text = Strings.GetString("Send");
				animHint1 = AnimationUtils.LoadAnimation(this, Resource.Animation.hint_anim1);
				animHint2 = AnimationUtils.LoadAnimation(this, Resource.Animation.hint_anim2);
				// The "User" extra is a JSON-serialized By; its UserId and localized names are
				// used below.
				objUser = JsonConvert.DeserializeObject<By>(Intent.GetStringExtra("User"));
				if (Intent.HasExtra("MsgThreadId"))
				{
					MessageThreadId = Intent.GetStringExtra("MsgThreadId");
				}
				else
				{
					// Not awaited, so OnCreate goes on with no thread id; GetRecentThread binds
					// the list itself once it finds the thread.
					GetRecentThread();
				}
				// Send starts dimmed until text is typed, replacing the color set above.
				txtSend.SetTextColor(Utils.TopNavBackgroundColorAlpha);
				SetUpActionBar();
				SetListViewHeader();
				// Binds at once only when messages for this thread are already stored.
				if (SQLClient<ChatMessage>.Instance.GetAll().Where(x => x.MessageThreadId == MessageThreadId).Count() > 0)
				{
					BindData();
				}
				SetTimer();
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "OnCreate", ex);
			}
		}
		void SetListViewHeader()
		{
			try
			{
				txtDate = FindViewById<TextView>(Resource.Id.txtDate);
				txtDate.SetTextColor(Color.Argb(150, 0, 0, 0));
				txtDate.SetTypeface(FontFactory.GetGothamBook(this), TypefaceStyle.Normal);
				lytDateSection = FindViewById<LinearLayout>(Resource.Id.lytDateSection);
				txtDate.SetTextColor(Utils.TopNavBarForegroundColor);
				txtDate.Background = Resources.GetDrawable(Resource.Drawable.blue_rounded_border);
				Drawable wrappedDrawable = txtDate.Background;
				// Tints the rounded border with the nav bar color; SrcAtop keeps the drawable's
				// shape.
				wrappedDrawable.SetColorFilter(Utils.TopNavBackgroundColor, PorterDuff.Mode.SrcAtop);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "SetListViewHeader", ex);
			}
		}

		/// <summary>
		/// Filters all threads to those whose UserId matches the chat partner, takes the first,
		/// fetches its messages and rebinds from the local store; a null or empty result changes
		/// nothing.
		/// </summary>
		public async Task GetRecentThread()
		{
			var objChatService = new ChatService();
			var lstResult = await objChatService.GetThread();
			if (lstResult != null)
			{
				lstResult = lstResult.Where(x => x.UserId == objUser.UserId).ToList();
				if (lstResult.Count > 0)
				{
					MessageThreadId = lstResult.FirstOrDefault().Id;
					await objChatService.GetMessage(MessageThreadId);

					BindData();
				}
			}
		}

		public void BindData()
		{
			try
			{
				lstCustomChatMessage.Clear();
				// Example: messages at 09:00 and 18:00 on one day and 08:00 the next give rows
				// Date, Message, Message, Date, Message.
				_lstChatMsg = SQLClient<ChatMessage>.Instance.GetAll().Where(x => x.MessageThreadId == MessageThreadId).OrderBy(x => x.CreatedDate).ToList();
				// Groups by calendar day, ignoring the time of day.
				var _lstChatMsgByDate = _lstChatMsg.GroupBy(x => x.CreatedDate.Date).ToDictionary(t => t.Key, t => t.ToList());
				foreach (var kv in _lstChatMsgByDate)
				{
					lstCustomChatMessage.Add(new MessageDetail() { Type = ChatDetailType.Date, Date = kv.Key });
					foreach (var message in kv.Value)
					{
						lstCustomChatMessage.Add(new MessageDetail() { Type = ChatDetailType.Message, MessageItem = message, Date = kv.Key });
					}
				}
				// Starts the next scroll comparison from the current offset.
				PreviousContentOffset = scrolly;

				if (adapter != null)
				{
					adapter.UpdateItem(lstCustomChatMessage);
				}
				else
				{
					adapter = new MessageDetailAdapter(lstCustomChatMessage, this);
					listView.Adapter = adapter;
				}
				// With StackFromBottom, AlwaysScroll keeps the newest message at the bottom and
				// scrolls there when the data changes.
				listView.TranscriptMode = TranscriptMode.AlwaysScroll;
				listView.StackFromBottom = true;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "BindData", ex);
			}
		}

		void edtMsg_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Send is enabled only while the box holds text.
				if (e.Text.Count() > 0)
				{
					txtSend.Enabled = true;
					txtSend.SetTextColor(Utils.TopNavBackgroundColor);
				}
				else
				{
					txtSend.Enabled = false;
					txtSend.SetTextColor(Utils.TopNavBackgroundColorAlpha);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "edtComment_TextChanged", ex);
			}
		}

		public void SetTimer()
		{
			try
			{
				timer = new Timer();
				// The interval setting is in seconds; Timer takes milliseconds.
				timer.Interval = Utility.CommentTimerInterval * 1000;
				timer.Start();
				// Elapsed runs on a thread pool thread, not the UI thread.
				timer.Elapsed += async delegate
				{
					if (!IsApiInProgress)
						await LoadAPI();
				};
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "SetTimer", ex);
			}
		}

		public async Task LoadAPI()
		{
			List<ChatMessage> lstResult = null;
			var objChatService = new ChatService();
			// The fetch runs on the thread pool; BindData touches views, so it is sent back to the
			// UI thread.
			await Task.Run(async () =>
			{
				lstResult = await objChatService.GetMessage(MessageThreadId);
			});
			RunOnUiThread(() => { BindData(); });
		}

		void SetUpActionBar()
		{
			try
			{
				toolbar.SetBackgroundColor(Utils.TopNavBackgroundColor);
				toolbar.SetTitleTextColor((int)Utils.TopNavBarForegroundColor);
				SetSupportActionBar(toolbar);
				// Title is the partner's localized first and last name.
				SupportActionBar.Title = string.Format("{0} {1}", objUser.LocaleFirstName, objUser.LocaleLastName); ;
				SupportActionBar.SetHomeButtonEnabled(true);
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);
				SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.back);
				Utils.EditToolbar(toolbar, this);
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Every menu item, including the up arrow, acts as back.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			OnBackPressed();
			return true;
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
			Utils.HideKeyboard(edtMsg);
			Utils.ExitAnim(this);
			Finish();
		}

		protected override void OnPause()
		{
			base.OnPause();
			// Handlers come off while paused, and the timer stops so no polling runs in the
			// background; OnResume adds them back.
			txtSend.Click -= txtSend_Click;
			listView.Scroll -= ScrollEvent;
			edtMsg.TextChanged -= edtMsg_TextChanged;
			if (timer != null)
			{
				timer.Stop();
			}

		}

		protected override void OnResume()
		{
			base.OnResume();
			txtSend.Click += txtSend_Click;
			listView.Scroll += ScrollEvent;
			edtMsg.TextChanged += edtMsg_TextChanged;
			listView.ScrollStateChanged += async (object sender, AbsListView.ScrollStateChangedEventArgs e) =>
			{
				try
				{
					if (e.ScrollState == ScrollState.Idle)
					{
						Console.Error.WriteLine("DateTime.Now.Millisecond  > lastIdleTime " + Math.Abs(DateTime.Now.Millisecond - lastIdleTime));
						// Compares millisecond components only: 950 at touch start and 100 at idle
						// gives 850, so the hide path runs; a gap of 200 or less returns early.
						if (Math.Abs(DateTime.Now.Millisecond - lastIdleTime) <= 200)
						{
							Console.Error.WriteLine("DateTime.Now.Millisecond  - lastIdleTime " + Math.Abs(DateTime.Now.Millisecond - lastIdleTime));
							return;
						}
						else
						{
							// After 4 seconds the label is hidden if the flag is still set.
							await Task.Delay(4000);
							if (IsDateViewShown)
							{
								IsDateViewShown = false;
								lytDateSection.Visibility = ViewStates.Gone;
								lytDateSection.StartAnimation(animHint1);
							}
						}

					}
					else if (e.ScrollState == ScrollState.TouchScroll)
					{
						// A finger drag shows the label and records when it began.
						IsDateViewShown = true;
						lastIdleTime = DateTime.Now.Millisecond;
						lytDateSection.Visibility = ViewStates.Visible;
					}
				}
				catch (Exception ex)
				{
					Utility.ExceptionHandler(Class.Name, "ScrollStateChanged", ex);
				}

			};
			if (timer != null)
			{
				timer.Start();
			}
		}

		void ScrollEvent(object sender, AbsListView.ScrollEventArgs e)
		{
			try
			{
				// Guards against scroll events before the first bind.
				if (null != listView && null != adapter && listView.Count > 0)
				{
					scrolly = listView.GetChildAt(0).Top;

					// Example: a previous top of 0 and a new top of -40 gives 40, over 30, so the
					// label keeps its text for this event.
					if (PreviousContentOffset - scrolly <= 30)
					{
						// Date is set on both row kinds, so any first visible row gives its day.
						var dDate = adapter[listView.FirstVisiblePosition].Date;
						// "Today" is used only while the label is shown; otherwise today's rows
						// fall through to the formatted date.
						if (dDate.Date == DateTime.Now.Date && IsDateViewShown == true)
						{
							txtDate.Text = Resources.GetString(Resource.String.Today);
						}
						else if (dDate.Date == DateTime.Now.AddDays(-1).Date)
						{
							txtDate.Text = Resources.GetString(Resource.String.Yesterday);
						}
						else
						{
							// Day, full month name and four-digit year.
							txtDate.Text = dDate.ToString("dd MMMMM yyyy");
						}

					}
					// When every row fits on screen there is nothing to scroll, so the label is
					// hidden.
					if (listView.Count <= e.VisibleItemCount)
					{
						IsDateViewShown = false;
						lytDateSection.Visibility = ViewStates.Gone;
						lytDateSection.StartAnimation(animHint1);
					}
					PreviousContentOffset = scrolly;
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "ScrollEvent", ex);
			}
		}

		async void txtSend_Click(object sender, EventArgs e)
		{
			var objChatService = new ChatService();
			// Sends the typed text to the partner's UserId; the continuation posts its work back
			// to the UI thread.
			await objChatService.SaveMessage(edtMsg.Text, objUser.UserId).ContinueWith(t =>
			{
				RunOnUiThread(() =>
				{
					// Without a thread id the first message has just started the thread: it is
					// looked up again, as on opening, and its messages are shown.
					if (string.IsNullOrEmpty(MessageThreadId))
					{
						if (t.Result != null && t.Result.Status == "Success")
						{
							GetRecentThread();
						}
					}
				});
			});
		}
	}

}
