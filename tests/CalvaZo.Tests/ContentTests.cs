/*
 * Walks an attendee through the event's content screens. Each test enters event 102 through its
 * details, opens a drawer row, then reads the rendered Screen text, the current activity and
 * Platform.Errors. One test edits the local SQLClient rows and ages their ApiModifiedDate entries,
 * to show when the cache is kept and when the server's rows replace it. Others dispose the HTTP
 * client or click two rows in one UI turn, checking that missing or late answers leave no loader
 * and no error.
 */
using Android.App;
using CalvaZo.Android;
using Xunit;

namespace CalvaZo.Tests
{
	/// <summary>
	/// The organiser's content (jobs J29, J30, J32): information pages, the single page, about,
	/// testimonials, web links and the image gallery.
	/// </summary>
	[Collection("App")]
	public class ContentTests
	{
		// Drawer rows of event 102: 6 Tickets (web links), 7 Information, 8 Social media,
		// 9 Gallery, 10 House rules (single page), 12 Testimonials, 13 About.
		static Device InEvent()
		{
			// Row 1 of the event list opens event 102's details. Tapping the status button checks
			// in and moves to the main screen, where the drawer is available.
			var phone = AppFixture.Phone();
			phone.Item("stickyEventsListView", 1);
			phone.Tap("txtView_eventStatus");
			return phone;
		}

		static void Open(Device phone, int drawerRow)
		{
			// The drawer is opened from the home menu before its row is picked, so the helper
			// works from any feature screen.
			phone.Menu("home");
			phone.Item("drawerLeft", drawerRow);
		}

		[Fact]
		public void InformationPagesOpenWithTheirTextAndImagesAndAnImageOpensZoomable()
		{
			var phone = InEvent();
			Open(phone, 7);
			Assert.Contains("Wi-Fi and charging", phone.Screen());
			// A quoted name finds a view by its text rather than by its id.
			phone.Tap("\"Getting there\"");
			Assert.IsType<InformationDetailActivity>(phone.Current);
			var screen = phone.Screen();
			Assert.Contains("Take the U3 to Baumwall", screen);
			Assert.Contains("/images/info/map.png", screen);
			// Row 1 of the detail list is the image. Its tap opens the zoom screen on the full
			// URL, BaseUrl joined with the relative path the detail shows.
			phone.Item("list_about_app", 1);
			Assert.IsType<ImageGalleryPhotoScaleActivity>(phone.Current);
			Assert.Contains("imgScalePhoto <" + AppFixture.BaseUrl + "images/info/map.png>", phone.Screen());
		}

		[Fact]
		public void TheSinglePageFeatureShowsItsPage()
		{
			var phone = InEvent();
			Open(phone, 10);
			var screen = phone.Screen();
			Assert.Contains("Badges stay visible. No drones in the halls.", screen);
			Assert.Contains("/images/info/rules.png", screen);
			Assert.Empty(Platform.Errors);
		}

		[Fact]
		public void AboutRowsAndTestimonialsOpenTheirDetails()
		{
			var phone = InEvent();
			Open(phone, 13);
			phone.Item("noticationList", 1);
			Assert.IsType<InformationDetailActivity>(phone.Current);
			Assert.Contains("Run by the Hamburg Makers Association.", phone.Screen());
			phone.Back();

			Open(phone, 12);
			phone.Item("noticationList", 1);
			Assert.IsType<TestimonialDetailActivity>(phone.Current);
			Assert.Contains("I met three new partners here.", phone.Screen());
		}

		[Fact]
		public void WebLinksTheDrawerFooterAndReadMoreOpenTheirPage()
		{
			var phone = InEvent();
			Open(phone, 6);
			phone.Tap("\"Venue map\"");
			Assert.Contains("== WebViewActivity \"Venue map\"", phone.Screen());
			Assert.Contains("webViewPage <" + AppFixture.BaseUrl + "web/venue-map.html>", phone.Screen());
			phone.Back();

			phone.Menu("home");
			phone.Tap("txtViewNavFooter");
			Assert.Contains("webViewPage <http://www.platform-vendor.example>", phone.Screen());
			phone.Back();

			// An RSS item's "read more", its screen started with the extras its feed list puts.
			var channel = new SocialMedia { Type = (int)SocialMediaType.Blog_RSS };
			var item = new RssModel { title = "Floor sold out", link = "https://news.example/floor.html" };
			phone.Start("FacebookRssDetailActivity", "objSocial=" + Newtonsoft.Json.JsonConvert.SerializeObject(channel),
				"list=" + Newtonsoft.Json.JsonConvert.SerializeObject(item));
			phone.Tap("btn_ReadMore");
			Assert.Contains("== WebViewActivity \"Details\"", phone.Screen());
			Assert.Contains("webViewPage <https://news.example/floor.html>", phone.Screen());
		}

		[Fact]
		public void GalleryAlbumsOpenTheirPhotosAndAPhotoOpensZoomable()
		{
			var phone = InEvent();
			Open(phone, 9);
			// The album row shows its photo count.
			Assert.Contains("txt_description \"3 Photos\"", phone.Screen());
			phone.Item("galleryListView", 0);
			Assert.IsType<ImageGalleryPhotosActivity>(phone.Current);
			phone.Item("gridAlbumPhotos", 1);
			Assert.IsType<ImageGalleryPhotoScaleActivity>(phone.Current);
			Assert.Contains("imgScalePhoto <" + AppFixture.BaseUrl + "images/gallery/day1-2.jpg>", phone.Screen());
			// Each double tap switches the zoom, and the screen reports the new scale, so two taps
			// move between the two values.
			phone.DoubleTap("imgScalePhoto");
			Assert.Contains("day1-2.jpg> scale 32.4", phone.Screen());
			phone.DoubleTap("imgScalePhoto");
			Assert.Contains("day1-2.jpg> scale 10.8", phone.Screen());
		}

		[Fact]
		public void AListShowsItsCacheWhileFreshAndTheServersRowsOnceTheSyncIsOld()
		{
			var phone = InEvent();
			Open(phone, 7);
			// The cached row is changed locally only. While the list's last sync is recent,
			// reopening shows the edited title, so no fetch replaced it.
			var page = SQLClient<Information>.Instance.GetById("inf-1");
			page.Title = page.Title1 = "Old title";
			SQLClient<Information>.Instance.InsertOrReplace(page);

			// Opening another feature first makes the next open a fresh start of the information
			// list.
			Open(phone, 13);
			Open(phone, 7);
			Assert.Contains("Old title", phone.Screen());

			// Moving this list's ModifiedSince far back makes the next open fetch from the server,
			// whose rows then replace the edited cache.
			DataBase.Instance.Conn.Execute("UPDATE ApiModifiedDate SET ModifiedSince=? WHERE APIName=?", "2000-01-01T00:00:00", "mInformation1007");
			Open(phone, 13);
			Open(phone, 7);
			var screen = phone.Screen();
			Assert.Contains("Getting there", screen);
			Assert.DoesNotContain("Old title", screen);

			// About and testimonials, cached and the sync old: the rows fetched on opening replace the cache on screen.
			Open(phone, 12);
			var about = SQLClient<About>.Instance.GetById("ab-1");
			about.Title = "Old about";
			SQLClient<About>.Instance.InsertOrReplace(about);
			var testimonial = SQLClient<Testimonial>.Instance.GetById("te-1");
			testimonial.Name = "Old name";
			SQLClient<Testimonial>.Instance.InsertOrReplace(testimonial);
			DataBase.Instance.Conn.Execute("UPDATE ApiModifiedDate SET ModifiedSince=? WHERE APIName IN (?, ?)", "2000-01-01T00:00:00", "mAbout1013", "mTestimonial1012");
			Open(phone, 13);
			Assert.Contains("About the Tech Forum", phone.Screen());
			Open(phone, 12);
			Assert.Contains("Maren Ott", phone.Screen());
		}

		[Fact]
		public void LeavingTheSinglePageBeforeItsFetchEndsIsNoCrash()
		{
			var phone = InEvent();
			phone.Menu("home");
			var drawer = (global::Android.Widget.AdapterView)phone.Find("drawerLeft");
			// Both clicks run in one UI turn, so the single page's fetch is still pending when the
			// information row replaces it. Idle then lets its late answer arrive after the screen
			// was left.
			Platform.RunOnUi(() => { drawer.PerformItemClick(drawer.RowAt(10), 10, 10); drawer.PerformItemClick(drawer.RowAt(7), 7, 7); });
			phone.Idle();
			Assert.Contains("Getting there", phone.Screen());
			Assert.Empty(Platform.Errors);
		}

		[Fact]
		public void PagesOpenedWhenTheServerGivesNoAnswerStopLoadingWithoutACrash()
		{
			var phone = InEvent();
			// Every list and page fetch now gets no answer, as with the server gone.
			APIClient.Instance.Client.Dispose();
			// Each screen must hide its loader after the failed fetch, and the list screens must
			// show their empty view.
			Open(phone, 10);
			Assert.Null(phone.Find("lytLoader"));
			Open(phone, 6);
			Assert.Null(phone.Find("lytLoader"));
			Assert.NotNull(phone.Find("lyt_EmptyView"));
			Open(phone, 12);
			// The testimonials screen names its loader lyt_loader and shows a text instead of
			// lyt_EmptyView.
			Assert.Null(phone.Find("lyt_loader"));
			Assert.Contains("No testimonials", phone.Screen());
			Open(phone, 5);
			Assert.Null(phone.Find("lytLoader"));
			Assert.NotNull(phone.Find("lyt_EmptyView"));
			Assert.Empty(Platform.Errors);
		}

		[Fact]
		public void InformationOfAnEventWithoutAnyShowsTheEmptyState()
		{
			var phone = AppFixture.Phone();
			// Row 2 is an event without information pages. Its screen must end on the empty text
			// with no busy marker left.
			phone.Item("stickyEventsListView", 2);
			phone.Tap("txtView_eventStatus");
			phone.Menu("home");
			phone.Tap("\"Information\"");
			var screen = phone.Screen();
			Assert.Contains("No information available.", screen);
			Assert.DoesNotContain("(busy)", screen);
		}
	}
}
