/*
 * Shows the dialogue entries of one event feature as a pull-to-refresh list, reading rows from the
 * local SQL cache filtered by eventFeatureId. OnCreateView restores the feature from the arguments
 * Bundle if needed, wires the views and starts Init. Init binds cached rows at once and refreshes
 * them through a time-based API call, or, with an empty cache, awaits a full load or shows the
 * empty view when offline. After a successful call, BindData re-reads the cache rather than using
 * the response. Refresh and scroll handlers are attached in OnResume and detached in OnPause.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace CalvaZo.Android
{
	public class DialogueFragment : Fragment
	{
		/// <summary>
		/// Used to filter cached Dialogue rows in Init and BindData, and passed to DialogueService
		/// as the key of the load.
		/// </summary>
		private int eventFeatureId;
		private EventFeature eventFeature;
		/// <summary>
		/// Set by HandleRefresh and cleared only by its delayed callback five seconds later, so
		/// further swipes in that window start no new load.
		/// </summary>
		private bool refreshInProgress;
		private SwipeRefreshLayout srlDialogue;
		private TextView txt_EmptyView, txt_EmptyViewIcon;
		private LinearLayout lyt_EmptyView;
		private ListView dialogueListView;
		private DialogueListAdapter dialogAdapter;
		private List<Dialogue> _listDialogue;
		private LinearLayout lytLoader;

		/// <summary>
		/// The feature is also kept in the arguments Bundle, so a fragment that Android re-creates
		/// through the empty constructor gets it back in OnCreateView.
		/// </summary>
		public DialogueFragment()
		{
		}
		/// <summary>
		/// The feature is serialized under "EventFeature" so the empty-constructor path can restore
		/// it.
		/// </summary>
		public DialogueFragment(EventFeature _eventFeature)
		{
			this.eventFeature = _eventFeature;
			this.eventFeatureId = _eventFeature.Id;
			Arguments = new Bundle();
			Arguments.PutString("EventFeature", JsonConvert.SerializeObject(_eventFeature));
		}
		public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			try
			{
				// eventFeature is null only after re-creation through the empty constructor; any
				// failure while reading the Bundle is logged and the method returns null.
				if (eventFeature == null)
				{
					eventFeature = JsonConvert.DeserializeObject<EventFeature>(Arguments.GetString("EventFeature"));
					eventFeatureId = eventFeature.Id;
				}
				var view = inflater.Inflate(Resource.Layout.DialogueFragment, container, false);
				dialogueListView = view.FindViewById<ListView>(Resource.Id.dialogListView);
				srlDialogue = view.FindViewById<SwipeRefreshLayout>(Resource.Id.srlDialogue);
				txt_EmptyView = view.FindViewById<TextView>(Resource.Id.txt_EmptyView);
				txt_EmptyViewIcon = view.FindViewById<TextView>(Resource.Id.txt_EmptyViewIcon);
				lyt_EmptyView = view.FindViewById<LinearLayout>(Resource.Id.lyt_EmptyView);
				srlDialogue.SetColorSchemeResources(Utils.colorSchemes);
				lytLoader = view.FindViewById<LinearLayout>(Resource.Id.lytLoader);
				// The loader stays visible until LoadAPI or BindData hides it.
				lytLoader.Visibility = ViewStates.Visible;
				txt_EmptyView.SetTypeface(FontFactory.GetGothamLight(Activity), global::Android.Graphics.TypefaceStyle.Normal);
				txt_EmptyView.Text = Resources.GetString(Resource.String.NoDataToShowText);
				txt_EmptyView.SetTextColor(Utils.TopNavBackgroundColor);
				txt_EmptyViewIcon.SetTypeface(FontFactory.GetFontAwesome(Activity), global::Android.Graphics.TypefaceStyle.Normal);
				txt_EmptyViewIcon.Text = Utility.DecodeEncodedNonAsciiCharacters(eventFeature.CSSCode);
				txt_EmptyViewIcon.SetTextColor(Utils.TopNavBackgroundColor);
				// Init is async void, so the view is returned before loading finishes, and later
				// visibility changes apply to views already on screen.
				Init();
				return view;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "OnCreateView", ex);
				return null;
			}
		}

		async void Init()
		{
			try
			{
				// An empty cache for this feature decides between a blocking full load and showing
				// cached rows first.
				if (SQLClient<Dialogue>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList().Count == 0)
				{
					if (Utils.IsNetworkAvailable)
						await LoadAPI();
					else
					{
						lytLoader.Visibility = ViewStates.Gone;
						lyt_EmptyView.Visibility = global::Android.Views.ViewStates.Visible;
						dialogueListView.Visibility = ViewStates.Gone;
					}
				}
				else
				{
					BindData();
					// Not awaited: the cached list stays visible while the time-based call runs,
					// and a successful result rebinds it.
					LoadAPI(true);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "Init", ex);
			}
		}
		/// <summary>
		/// Only a failed full load shows the empty view; with isTimeBasedApi true, failures keep
		/// whatever BindData already showed. The loader is hidden on every path.
		/// </summary>
		public async Task LoadAPI(bool isTimeBasedApi = false)
		{
			try
			{
				var objJResponse = await new DialogueService().GetAsync(eventFeatureId, isTimeBasedApi);

				// IsSuccess reads the server's status.
				if (objJResponse != null && objJResponse.IsSuccess)
				{
					BindData();
				}
				// A skipped time-based call also comes back empty; the cached rows stay shown.
				else if (!isTimeBasedApi)
				{
					lyt_EmptyView.Visibility = global::Android.Views.ViewStates.Visible;
				}
				lytLoader.Visibility = ViewStates.Gone;
			}
			catch (Exception ex)
			{
				// As above: a failed time-based call leaves the cached rows shown.
				if (!isTimeBasedApi)
					lyt_EmptyView.Visibility = global::Android.Views.ViewStates.Visible;
				lytLoader.Visibility = ViewStates.Gone;
				Utility.ExceptionHandler(Class.Name, "LoadAPI", ex);
			}
		}
		private void BindData()
		{
			try
			{
				// Each call queries the cache again and builds a new adapter over the result.
				_listDialogue = SQLClient<Dialogue>.Instance.GetAll().Where(x => x.EventFeatureId == eventFeatureId).ToList();
				if (_listDialogue != null && _listDialogue.Count > 0)
				{
					dialogueListView.Visibility = ViewStates.Visible;
					lyt_EmptyView.Visibility = ViewStates.Gone;
					dialogAdapter = new DialogueListAdapter(_listDialogue, Activity);
					dialogueListView.Adapter = dialogAdapter;
				}
				else
				{
					// Zero matching rows hides the list and shows the empty view.
					dialogueListView.Visibility = ViewStates.Gone;
					lyt_EmptyView.Visibility = ViewStates.Visible;
				}
				lytLoader.Visibility = ViewStates.Gone;
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "BindData", ex);
			}
		}
		void HandleRefresh(object sender, EventArgs e)
		{
			try
			{

				if (!refreshInProgress)
				{
					refreshInProgress = true;
					srlDialogue.Refreshing = true;
					try
					{
						// When offline nothing loads, but the spinner is still cleared by the
						// delayed callback below.
						if (Utils.IsNetworkAvailable)
						{
							Init();
						}
					}
					catch (Exception ex)
					{
						Utility.ExceptionHandler(Class.Name, "Update->HandleRefresh", ex);
					}
					var handler = new global::Android.OS.Handler();
					// Stopping the spinner is tied to five seconds (5 * 1000 ms), not to Init
					// finishing.
					handler.PostDelayed(() =>
					{
						refreshInProgress = false;
						// Activity is null once the fragment is detached, so the spinner update is
						// skipped then.
						if (Activity != null)
							Activity.RunOnUiThread(() =>
							{
								if (srlDialogue != null)
									srlDialogue.Refreshing = false;
							});
					}, 5 * 1000);
				}
			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "HandleRefresh", ex);
			}
		}
		public override void OnPause()
		{
			base.OnPause();
			// Pairs with OnResume so each resume leaves exactly one subscription of each handler.
			srlDialogue.Refresh -= HandleRefresh;
			dialogueListView.Scroll -= scrollListView;
		}
		public override void OnResume()
		{
			base.OnResume();
			srlDialogue.Refresh += HandleRefresh;
			dialogueListView.Scroll += scrollListView;
		}
		void scrollListView(object sender, AbsListView.ScrollEventArgs e)
		{
			try
			{
				// Top of the first visible child relative to the list; 0 when the list is null or
				// has no children.
				int topRowVerticalPosition = (dialogueListView == null || dialogueListView.ChildCount == 0) ? 0 : dialogueListView.GetChildAt(0).Top;
				// Swipe-to-refresh is enabled only when the list is at its very top:
				// FirstVisibleItem 0 with a top of -12 (partly scrolled) disables it, so dragging
				// down scrolls the list instead of refreshing.
				srlDialogue.Enabled = (e.FirstVisibleItem == 0) && (topRowVerticalPosition >= 0);

			}
			catch (Exception ex)
			{
				Utility.ExceptionHandler(Class.Name, "scrollListView", ex);
			}
		}
	}
}
