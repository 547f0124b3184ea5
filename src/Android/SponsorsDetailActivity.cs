/*
 * Shows one stored sponsor. OnCreate finds and styles the header views, then loads the sponsor by
 * the id passed in the intent. It sets up the toolbar either way, and only when a sponsor was
 * found does BindData fill the header and attach the list adapter. Each step catches its own
 * exceptions and passes them to Utility.ExceptionHandler, so a failure leaves the screen partly
 * set up rather than closing it. The up arrow and the back key both end in OnBackPressed.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace CalvaZo.Android
{
	/// <summary>
	/// A sponsor's page ("SponsorId" extra): the stored sponsor's logo, company and level in the
	/// collapsing header, then SponsorsDetailAdapter's rows: contacts, website and profile. The
	/// adapter's empty row reads the public collpasLayout.
	/// </summary>
	[Activity (Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class SponsorsDetailActivity : BaseActivity
	{
		/// <summary>
		/// Assigned near the start of OnCreate's try block, before BindData builds the adapter, so
		/// code that runs after OnCreate sees the inflated view.
		/// </summary>
		public CollapsingToolbarLayout collpasLayout;

		Toolbar toolbar;
		RecyclerView sponsorRecyclerView;
		SponsorsDetailAdapter sponsorAdapter;
		ImageView imgSponsorLogo;
		RelativeLayout lytSponsorEmptyLogo;
		TextView txtSponsorEmptyLogo, txtSponsorCompany, txtSponsorLevel;
		/// <summary>
		/// Null when no row matches the intent's id. SetUpActionBar checks for that, and BindData
		/// only runs after the check.
		/// </summary>
		Sponsor objSponsor;

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.sponsors_detail);
			try {
				toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);
				collpasLayout = FindViewById<CollapsingToolbarLayout> (Resource.Id.collpasLayout);
				// The header gets the same nav colour as the toolbar, so the expanded and
				// collapsed states match.
				collpasLayout.SetBackgroundColor (Utils.TopNavBackgroundColor);

				imgSponsorLogo = FindViewById<ImageView> (Resource.Id.imgSponsorLogo);
				lytSponsorEmptyLogo = FindViewById<RelativeLayout> (Resource.Id.lytSponsorEmptyLogo);
				txtSponsorEmptyLogo = FindViewById<TextView> (Resource.Id.txtSponsorEmptyLogo);
				txtSponsorEmptyLogo.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSponsorEmptyLogo.SetTextColor (Utils.TopNavBackgroundColor);
				txtSponsorCompany = FindViewById<TextView> (Resource.Id.txtSponsorCompany);
				txtSponsorCompany.SetTypeface (FontFactory.GetGothamMedium (this), TypefaceStyle.Normal);
				txtSponsorCompany.SetTextColor (Utils.TopNavBarForegroundColor);
				txtSponsorLevel = FindViewById<TextView> (Resource.Id.txtSponsorLevel);
				txtSponsorLevel.SetTypeface (FontFactory.GetGothamLight (this), TypefaceStyle.Normal);
				txtSponsorLevel.SetTextColor (Utils.TopNavBarForegroundColor);

				sponsorRecyclerView = FindViewById<RecyclerView> (Resource.Id.sponsorDetailRecyclerView);
				sponsorRecyclerView.SetLayoutManager (new LinearLayoutManager (this));

				// When no row has this id, objSponsor stays null. The toolbar is still set up, but
				// the header texts and the list keep what the layout inflated.
				objSponsor = SQLClient<Sponsor>.Instance.GetById (Intent.GetStringExtra ("SponsorId"));

				// Runs before the null check because it handles a missing sponsor itself, giving
				// an empty title.
				SetUpActionBar ();
				if (objSponsor != null)
					BindData ();
			} catch (Exception ex) {
				// A view id missing from the layout, for example, ends here after the views found
				// so far were styled, and the activity stays open.
				Utility.ExceptionHandler (this.Class.Name, "OnCreate", ex);
			}
		}

		void BindData ()
		{
			try {
				txtSponsorCompany.Text = objSponsor.Company;
				txtSponsorLevel.Text = objSponsor.LocaleLevelName;

				// Without a logo the company's first letter stands in, as in the list.
				if (!string.IsNullOrEmpty (objSponsor.Logo)) {
					imgSponsorLogo.Visibility = ViewStates.Visible;
					lytSponsorEmptyLogo.Visibility = ViewStates.Gone;
					// The broken-image drawable is handed over as the fallback picture for this
					// remote logo.
					Utils.SetRemoteImage (imgSponsorLogo, objSponsor.Logo, true, false, ContextCompat.GetDrawable (this, Resource.Drawable.icon_brokenImage));
				} else {
					imgSponsorLogo.Visibility = ViewStates.Gone;
					lytSponsorEmptyLogo.Visibility = ViewStates.Visible;
					// Without a company name, the letter view keeps the layout's own text; with
					// "Acme" it shows "A".
					if (!string.IsNullOrEmpty (objSponsor.Company))
						txtSponsorEmptyLogo.Text = objSponsor.Company.Substring (0, 1);
				}

				// Built only here, after the header is filled, so the list appears only for a
				// sponsor that was found.
				sponsorAdapter = new SponsorsDetailAdapter (this, objSponsor);
				sponsorRecyclerView.SetAdapter (sponsorAdapter);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "BindData", ex);
			}
		}

		private void SetUpActionBar ()
		{
			try {
				toolbar.SetBackgroundColor (Utils.TopNavBackgroundColor);
				// The colour is cast to int because SetTitleTextColor takes an int.
				toolbar.SetTitleTextColor ((int)Utils.TopNavBarForegroundColor);
				// This call is what makes SupportActionBar available, so every line below that
				// uses it must stay after it.
				SetSupportActionBar (toolbar);
				SupportActionBar.Title = objSponsor != null ? objSponsor.Company : string.Empty;
				SupportActionBar.SetHomeButtonEnabled (true);
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
				SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.back_Arrow);
				Utils.EditToolbar (toolbar, this);
			} catch (Exception ex) {
				Utility.ExceptionHandler (this.Class.Name, "SetUpActionBar", ex);
			}
		}

		/// <summary>
		/// Every selected item is treated as the up arrow. This activity adds no menu of its own,
		/// so the home button is the item this handles.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			OnBackPressed ();
			return true;
		}

		public override void OnBackPressed ()
		{
			// Finish follows the base call, and the exit animation is requested only after both,
			// so it goes with this screen closing.
			base.OnBackPressed ();
			Finish ();
			Utils.ExitAnim (this);
		}
	}
}
