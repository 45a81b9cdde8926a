/*
 * Tests news polling and the news page. After sign-in the app polls the back end, saves each news
 * item once in App.Database, adds a badge, raises a single notification and changes the first
 * toolbar icon. SignInAndPoll is the shared start: it waits until the stored count equals
 * Backend.news and one notification exists. Later polls are forced by calling root.fetchNews(0) on
 * the UI thread through Phone.Invoke, and the news page is opened by tapping the first toolbar
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelbeRen.Models;
using MelbeRenServer;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

namespace MelbeRen.Tests
{
	public class NewsTests : PhoneTest
	{
		/// <summary>Signs in and waits for the first poll, 5 seconds later.</summary>
		RootPage SignInAndPoll()
		{
			var root = SignIn();
			// The 15 passed to WaitFor leaves room for the poll's delay after sign-in.
			Assert.True(Phone.WaitFor(() => App.Database.GetItems().Count() == Backend.news.Count, 15));
			Assert.True(Phone.WaitFor(() => Phone.Notifications.Count == 1));
			return root;
		}

		[Fact]
		public void PollSavesNewsOnceAndNotifiesWhileNotificationsAreOn()
		{
			var root = SignInAndPoll();
			// ServerTimeStamp must end at the largest updated_on; these are yyyyMMddHHmmss strings
			// of fixed width, so Max orders them by time.
			Assert.Equal(Backend.news.Select(n => n.updated_on).Max(), App.localSettingsDB.ServerTimeStamp);
			Assert.Equal(4, Phone.Badges.Last());
			Assert.Equal("News: New news is available. (4)", Phone.Notifications.Single());
			Assert.True(Phone.WaitFor(() => ((FileImageSource)root.ToolbarItems[0].IconImageSource).File == "news_update"));

			// A second poll brings nothing again.
			int badges = Phone.Badges.Count;
			Phone.Invoke(() => root.fetchNews(0));
			// A new badge entry shows the second poll has finished, even though it saved nothing
			// new.
			Assert.True(Phone.WaitFor(() => Phone.Badges.Count > badges));
			Assert.Equal(4, App.Database.GetItems().Count());

			// With notifications off, new news is saved but not notified.
			App.localSettingsDB.SetNotifications(false);
			Backend.news.Add(new NewsData { news_update = "Late news", updated_on = DateTime.Now.AddMinutes(1).ToString("yyyyMMddHHmmss") });
			Phone.Invoke(() => root.fetchNews(0));
			Assert.True(Phone.WaitFor(() => App.Database.GetItems().Count() == 5));
			// Gives any late notification time to arrive before asserting there is still only one.
			System.Threading.Thread.Sleep(500);
			Assert.Single(Phone.Notifications);
		}

		[Fact]
		public void PollingGoesOnAfterAFailedPoll()
		{
			SignIn();
			Offline(true);
			System.Threading.Thread.Sleep(8000); // the first poll, 5 seconds after sign-in, fails
			Assert.Empty(App.Database.GetItems());
			Offline(false);
			Assert.True(Phone.WaitFor(() => App.Database.GetItems().Count() == Backend.news.Count, 40));
		}

		[Fact]
		public void NewsPageListsNewestFirstDropsOldOnesAndMarksRead()
		{
			var root = SignInAndPoll();
			Phone.Tap(Phone.Invoke(() => root.ToolbarItems[0]));

			var page = Shown<NewsPage>();
			var listed = Phone.Invoke(() => ((IEnumerable<News>)page.FindByName<ListView>("newsList").ItemsSource).ToList());
			// Only items newer than seven days are expected; comparing the strings works because
			// both sides use the same fixed-width format.
			var recent = Backend.news.Where(n => n.updated_on.CompareTo(DateTime.Now.AddDays(-7).ToString("yyyyMMddHHmmss")) > 0);
			Assert.Equal(recent.Select(n => n.updated_on).OrderByDescending(d => d), listed.Select(n => n.updated_on));
			// Opening the page deletes the older item from the database, leaving 3 of the 4.
			Assert.Equal(3, App.Database.GetItems().Count());
			Assert.True(Phone.WaitFor(() => App.Database.GetItemsNotRead().Count() == 0));
			Assert.Equal(0, Phone.Badges.Last());

			// A notification's tap shows the news again when RootPage next appears.
			Phone.Invoke(() => Phone.App.DisplayNews());
			// Closing brings RootPage back, and the check requires a NewsPage other than the one
			// just closed.
			Click(page, "closeButton");
			Assert.True(Phone.WaitFor(() => Phone.Visible.OfType<NewsPage>().Any(p => p != page)));
		}
	}
}
