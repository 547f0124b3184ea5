/*
 * Binds exhibitors to a sticky-header list, groups rows by the first character of each company
 * name, and answers the section-index queries used for fast scrolling. The constructor and Restore
 * copy the company names into m_Titles. GetStickyIndices then marks where each new first character
 * starts, and GetStickyLetters reads those characters, so each step depends on the array the
 * previous one filled. GetView fills rows with the name, the booth, a logo or a letter
 * placeholder, and a follow icon. Clicking that icon toggles following through the service and
 * asks the owning fragment to reload. UpdateData only swaps the list; the section arrays keep
 * whatever the constructor or the last Restore built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.App;
using Android.Content;
using Android.Support.V4.Content;
using Android.Graphics;
using Android.Support.V4.App;
using com.refractored.components.stickylistheaders;
using Java.Lang;
using System.Net.Http;

namespace CalvaZo.Android
{
	public class ExhibitorListViewAdapter : BaseAdapter<Exhibitor>, IStickyListHeadersAdapter, ISectionIndexer
	{
		Activity activity;
		View view;
		List<Exhibitor> exhibitorList;
		int[] m_StickyIndices;
		char[] m_StickyLetters;
		string[] m_Titles;
		global::Android.Support.V4.App.Fragment exhibitorFragment;
		Exhibitor _exhibitor;
		Java.Lang.Object[] mStickyLettersLang;

		public ExhibitorListViewAdapter(Activity _activity, global::Android.Support.V4.App.Fragment _fragment, List<Exhibitor> items) : base()
		{
			activity = _activity;
			exhibitorList = items;
			exhibitorFragment = _fragment;

			m_Titles = new string[exhibitorList.Count];

			m_Titles = exhibitorList.Select(x => x.Company).ToArray();
			m_StickyIndices = GetStickyIndices();
			m_StickyLetters = GetStickyLetters();

		}

		/// <summary>
		/// Requires m_StickyIndices and m_Titles to be set. It also fills mStickyLettersLang, which
		/// GetSections returns, with each letter boxed as a Java object.
		/// </summary>
		private char[] GetStickyLetters()
		{
			char[] stickyLetters = new char[m_StickyIndices.Length];

			try
			{

				mStickyLettersLang = new Java.Lang.Object[m_StickyIndices.Length];

				for (int i = 0; i < m_StickyIndices.Length; i++)
				{
					stickyLetters[i] = m_Titles[m_StickyIndices[i]][0];
					mStickyLettersLang[i] = stickyLetters[i];
				}
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetStickyLetters", ex);
			}
			return stickyLetters;
		}

		/// <summary>
		/// Compares each title only with the one before it, so the titles need to be sorted for
		/// every letter to form one section. Example: "Acme", "Apex", "Beta", "Cora" gives [0, 2,
		/// 3]. A null or empty company name throws, and the method then returns null.
		/// </summary>
		private int[] GetStickyIndices()
		{
			List<int> cache = new List<int>();
			try
			{
				// An empty list has no sections.
				if (m_Titles.Length == 0)
					return new int[0];
				char c = m_Titles[0][0];
				cache.Add(0);
				for (int i = 1; i < m_Titles.Length; i++)
				{
					if (m_Titles[i][0] != c)
					{
						c = m_Titles[i][0];
						cache.Add(i);
					}
				}
				return cache.ToArray();
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetStickyIndices", ex);
			}
			return null;
		}

		/// <summary>
		/// Returns the position itself as a Java object, not the exhibitor. The typed indexer is
		/// the way to get the exhibitor.
		/// </summary>
		public override Java.Lang.Object GetItem(int position)
		{
			return position;
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override int Count
		{
			get { return exhibitorList.Count; }
		}

		public override Exhibitor this[int index]
		{
			get { return exhibitorList == null ? null : exhibitorList[index]; }
		}

		/// <summary>
		/// Reuses the holder tagged on a recycled view. Only a newly inflated row looks up its
		/// child views and sets their fonts and colours.
		/// </summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			Exhibitor item = exhibitorList[position];
			view = convertView;
			try
			{
				ExhibitorListHolder holder = null;
				if (view != null)
					holder = view.Tag as ExhibitorListHolder;

				if (holder == null)
				{
					holder = new ExhibitorListHolder();
					view = LayoutInflater.From(activity).Inflate(Resource.Layout.layout_ExhibitorList, null);

					holder.peopleDp = view.FindViewById<ImageView>(Resource.Id.exhibitorDp);
					if (!string.IsNullOrEmpty(item.Logo))
					{
							// This runs only for new rows. The logo is set again below, with a
							// large thumbnail, on every bind.
							Utils.SetRemoteImage(holder.peopleDp, item.Logo, false, false, ContextCompat.GetDrawable(activity, Resource.Drawable.default_userAvatar), Utils.ThumbnailSize.None, 0, 3);
					}
					holder.peopleName = view.FindViewById<TextView>(Resource.Id.exhibitorpeopleName);
					holder.peopleName.SetTypeface(FontFactory.GetGothamMedium(activity), TypefaceStyle.Normal);
					holder.peopleDesigntation = view.FindViewById<TextView>(Resource.Id.exhibitorpeopleDesigntation);
					holder.peopleDesigntation.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.ImgViewAddExhibitor = view.FindViewById<ImageView>(Resource.Id.ImgViewAddExhibitor);
					holder.lyt_Empty = view.FindViewById<RelativeLayout>(Resource.Id.lyt_dateBackGround);
					holder.txt_Empty = view.FindViewById<TextView>(Resource.Id.txt_date);
					holder.txt_Empty.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.txt_Empty.SetTextColor(Utils.TopNavBackgroundColor);
					holder.ImgViewAddExhibitor.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);
					view.Tag = holder;
				}

				holder.peopleName.Text = item.Company;

				if (!string.IsNullOrEmpty(item.Booth))
				{
					holder.peopleDesigntation.Text = item.Booth;
					holder.peopleDesigntation.Visibility = ViewStates.Visible;
				}
				else
				{
					holder.peopleDesigntation.Visibility = ViewStates.Gone;
				}

				if (!string.IsNullOrEmpty(item.Logo))
				{
					holder.peopleDp.Visibility = ViewStates.Visible;
					holder.lyt_Empty.Visibility = ViewStates.Gone;
						Utils.SetRemoteImage(holder.peopleDp, item.Logo, false, false, ContextCompat.GetDrawable(activity, Resource.Drawable.default_userAvatar), Utils.ThumbnailSize.Large, 0, 3);
				}
				else
				{
					// A row with no logo shows a tinted background with the company's first
					// character in place of the image.
					holder.lyt_Empty.Visibility = ViewStates.Visible;
					holder.peopleDp.Visibility = ViewStates.Gone;
					var myDrawable = holder.lyt_Empty.Background;
					// Alpha runs from 0 to 255, so 100 makes the tinted background partly
					// transparent.
					myDrawable.Alpha = 100;
					myDrawable.SetColorFilter(Utils.TopNavBackgroundColor, global::Android.Graphics.PorterDuff.Mode.SrcAtop);

					holder.txt_Empty.Text = item.Company.Substring(0, 1);
				}
				//is following
				if(((System.Convert.ToBoolean(item.IsFollowing))))
				{
					Utils.SetLocalImage(activity, Resource.Drawable.checked_list, holder.ImgViewAddExhibitor);
				}else{
					Utils.SetLocalImage(activity, Resource.Drawable.unchecked_list, holder.ImgViewAddExhibitor);
				}

				// The row position is stored on the icon so that the shared handler can find the
				// exhibitor. Removing the handler before adding it keeps a recycled view from
				// firing it more than once.
				holder.ImgViewAddExhibitor.Tag = position;
				holder.ImgViewAddExhibitor.Click -= AddExhibitorItemClick;
				holder.ImgViewAddExhibitor.Click += AddExhibitorItemClick;


			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "GetView", ex);
			}
			return view;
		}

		/// <summary>
		/// Checks registration first, then the network, and only then reads the row. After the
		/// follow state is toggled on the server, the exhibitor fragment reloads its data, which
		/// redraws the check icons.
		/// </summary>
		public async void AddExhibitorItemClick(object sender, EventArgs e)
		{
			try
			{
				if (!SharedPreferences.Instance.IsRegisteredUser)
				{
					Utils.NavigateToSignUp(activity);
					return;
				}

				if (!Utils.IsNetworkAvailable)
				{
					Utils.CustomToast(activity, activity.Resources.GetString(Resource.String.message_Network));
					return;
				}

				// Unboxes the position that GetView stored in the icon's Tag.
				int MyPosition = (int)(sender as ImageView).Tag;
				_exhibitor = exhibitorList[MyPosition];
				// An exhibitor without a user id cannot be followed, so the click is ignored.
				if (string.IsNullOrEmpty(_exhibitor.AspNetUserId)) { return; }
				using (var exhibitorService = new ExhibitorService())
				{
					await exhibitorService.FollowUnFollow(_exhibitor.AspNetUserId);
					if (exhibitorFragment is ExhibitorFragment)
					{
						((ExhibitorFragment)exhibitorFragment).ReloadData();
					}
				}
			}
			catch (System.Exception ex)
			{
				System.Console.Error.WriteLine("Exception in add sponser click-->{0}", ex);
				Utility.ExceptionHandler(this.Class.Name, string.Empty, ex);
			}
		}

		public void UpdateData(List<Exhibitor> _items)
		{
			exhibitorList = _items;
			NotifyDataSetChanged();
		}

		/// <summary>
		/// The header shows the first character of the title at this position. Because it reads
		/// m_Titles, it reflects the state left by the last Clear or Restore.
		/// </summary>
		public View GetHeaderView(int position, View convertView, ViewGroup parent)
		{
			try
			{
				HeaderExhibitorItems holder = null;

				if (convertView == null)
				{
					holder = new HeaderExhibitorItems();
					convertView = LayoutInflater.From(activity).Inflate(Resource.Layout.layout_HeaderSession, null);

					holder.Headerkey = convertView.FindViewById<TextView>(Resource.Id.txt_Header);
					holder.Headerkey.SetTypeface(FontFactory.GetGothamLight(activity), TypefaceStyle.Normal);
					holder.Headerkey.SetTextColor(activity.Resources.GetColor(Resource.Color.LightHeaderText2));
					convertView.Tag = holder;


				}
				else
					holder = convertView.Tag as HeaderExhibitorItems;
				char letter = m_Titles[position].Substring(0, 1)[0];
				string headerText = letter.ToString();
				holder.Headerkey.Text = headerText;
			}
			catch (System.Exception ex)
			{
				Utility.ExceptionHandler(this.Class.Name, "HeaderExhibitorItems", ex);
			}
			return convertView;
		}

		/// <summary>
		/// Rows that share a first character get the same id, which is how the sticky list groups
		/// them under one header.
		/// </summary>
		public string GetHeaderId(int position)
		{
			return m_Titles[position].Substring(0, 1)[0].ToString();
		}

		/// <summary>
		/// Clamps the section into range. With indices [0, 2, 3], section 5 becomes 2 and maps to
		/// position 3, and section -1 becomes 0.
		/// </summary>
		public int GetPositionForSection(int section)
		{
			if (section >= m_StickyIndices.Length)
			{
				section = m_StickyIndices.Length - 1;
			}
			else if (section < 0)
			{
				section = 0;
			}
			return m_StickyIndices[section];
		}

		/// <summary>
		/// Returns the section before the first start that lies beyond the position. With [0, 2,
		/// 3], position 1 stops at i = 1 and returns 0, while position 3 passes every start and
		/// returns 2.
		/// </summary>
		public int GetSectionForPosition(int position)
		{
			for (int i = 0; i < m_StickyIndices.Length; i++)
			{
				if (position < m_StickyIndices[i])
				{
					return i - 1;
				}
			}
			return m_StickyIndices.Length - 1;
		}

		public Java.Lang.Object[] GetSections()
		{
			return mStickyLettersLang;
		}

		/// <summary>
		/// Empties the titles and section arrays but keeps exhibitorList, so Restore can rebuild
		/// everything from it.
		/// </summary>
		public void Clear()
		{
			m_StickyIndices = new int[0];
			m_StickyLetters = new char[0];
			mStickyLettersLang = new Java.Lang.Object[0];
			m_Titles = new string[0];
			NotifyDataSetChanged();
		}

		public void Restore()
		{
			m_Titles = exhibitorList.Select(x => x.Company).ToArray();
			m_StickyIndices = GetStickyIndices();
			m_StickyLetters = GetStickyLetters();
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Maps a row to the first row of its section. With [0, 2, 3], position 1 falls in section
		/// 0, which starts at 0.
		/// </summary>
		public int GetSectionStart(int itemPosition)
		{
			return (GetPositionForSection(GetSectionForPosition(itemPosition)));
		}


		/// <summary>
		/// Caches a list row's child views in the row's Tag, so that rebinding skips FindViewById.
		/// </summary>
		class ExhibitorListHolder : Java.Lang.Object
		{
			public ImageView peopleDp { get; set; }
			public TextView peopleName { get; set; }
			public TextView peopleDesigntation { get; set; }
			public ImageView ImgViewAddExhibitor { get; set; }
			public RelativeLayout lyt_Empty { get; set; }
			public TextView txt_Empty { get; set; }
		}
	}

	/// <summary>
	/// Holder for a header view's text. Clone makes a shallow memberwise copy.
	/// </summary>
	public class HeaderExhibitorItems : Java.Lang.Object, System.ICloneable
	{
		object System.ICloneable.Clone()
		{
			return MemberwiseClone();
		}

		public TextView Headerkey { get; set; }
		public Exhibitor ExhibitorItem { get; set; }
	}
}
