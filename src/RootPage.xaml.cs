/*
 * Hosts the navigation stack with a TabsPage on top and keeps a news toolbar item in step with a
 * local news store. The constructor starts a polling loop: fetchNews waits, asks the platform
 * service for news newer than the stored server timestamp, saves the results, then flags the icon,
 * badge and local notification, and starttimer schedules the next round. Tapping the item, or a
 * "shownews" message followed by the page appearing, opens NewsPage and marks the listed items
 * read.
 */
namespace MelbeRen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using MelbeRen.Globalization;
    using MelbeRen.Models;

    using Xamarin.Forms;

    public partial class RootPage : NavigationPage
    {
        MelbeRenInterface melberenInterface;

        /// <summary>
        /// Holds the latest poll response; it is overwritten on every successful fetch.
        /// </summary>
        NewsModel newsList;

        ToolbarItem toolbarItem;

        public TabsPage tabsPage;

        /// <summary>
        /// Set by the "shownews" message and consumed by the next OnAppearing, so the news page
        /// opens only once the page is on screen.
        /// </summary>
        private bool shouldShowNews = false;

        /// <summary>
        /// Title and body of the local notification sent when a poll saves new items.
        /// </summary>
        string newsTitle = AppResources.NewsUpdateAvailable;
        string newsDescription = AppResources.NewsUpdateAvailableMessage;

        public RootPage()
        {
            this.InitializeComponent();

            tabsPage = new TabsPage();
            Navigation.PushAsync(tabsPage);

            this.toolbarItem = new ToolbarItem("News", "news", () =>
            {
                this.toolbarAction();
            });

            this.ToolbarItems.Add(this.toolbarItem);

            // The first poll runs after 5 seconds and needs melberenInterface, which OnAppearing
            // sets.
            this.fetchNews(5);

            // The handler only raises the flag; opening the page is deferred to OnAppearing.
            MessagingCenter.Subscribe<App, string>(this, "shownews", (sender, value) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    shouldShowNews = true;
                });
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.melberenInterface = DependencyService.Get<MelbeRenInterface>();

            // An empty notifications setting is given the value "1" on first appearance.
            if (string.IsNullOrEmpty(Helpers.Settings.Notifications))
                Helpers.Settings.Notifications = "1";

            // Unsubscribing first keeps repeated appearances from stacking several reload
            // handlers.
            MessagingCenter.Unsubscribe<SettingsPage>(this, "reload");
            MessagingCenter.Subscribe<SettingsPage>(this, "reload", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.reload();
                });
            });

            if (shouldShowNews)
            {
                // Cleared before opening so a later appearance does not reopen the news page.
                shouldShowNews = false;
                toolbarAction();
            }
        }

        public void reload()
        {
            // reload tabs
            this.tabsPage.reload();
        }

        public async void toolbarAction()
        {
            try
            {
                // Resets the icon that updateToolbarItem switched to "news_update".
                this.toolbarItem.Icon = "news";

                IEnumerable<News> notifications = App.Database.GetItems();
                NewsPage page = new NewsPage(notifications);
                await this.Navigation.PushModalAsync(page);

                var notificationsList = notifications.ToList();
                // Only items with read equal to 0 are written back, so already read items cost no
                // save.
                foreach (var item in notificationsList)
                {
                    if (item.read == 0)
                    {
                        item.read = 1;
                        App.Database.SaveItem(item);
                    }
                }

                // The badge goes to zero because every listed item is now read; any failure here
                // or above is swallowed.
                DependencyService.Get<IBadge>().DisplayBadge(0);
            }
            catch (Exception)
            {
            }
        }

        public void fetchNews(double seconds)
        {
            // The timer callback returns false, so it fires only once; starttimer schedules the
            // next poll after each run, failed or not, and polls never overlap.
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                // The fetch runs off the timer callback; UI changes are sent back through
                // BeginInvokeOnMainThread.
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        string timestamp = App.localSettingsDB.ServerTimeStamp;

                        this.newsList = await this.melberenInterface.GetNewsAsync(timestamp);

                        string newsLastUpdated = this.newsList.serverTimestamp.lastUpdate;

                        DateTime timestampDateTime = DateTime.Now;
                        if (String.IsNullOrEmpty(timestamp) && timestamp != null)
                            DateTime.TryParseExact(timestamp, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out timestampDateTime);

                        DateTime newsLastUpdatedDateTime = DateTime.Now;
                        DateTime.TryParseExact(newsLastUpdated, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out newsLastUpdatedDateTime);

                        // The timestamp advances only when the server returned items, so an empty
                        // reply leaves the next request unchanged.
                        if (this.newsList.result.Count() > 0)
                            App.localSettingsDB.ServerTimeStamp = newsLastUpdated;

                        bool dbUpdateCheck = false;

                        // dbUpdateCheck turns true as soon as one item is saved, which later gates
                        // the local notification.
                        foreach (var item in this.newsList.result)
                        {
                            App.Database.SaveItem(item);
                            dbUpdateCheck = true;
                        }

                        // Icon and badge depend on all unread items in the store, not just this
                        // batch, so old unread news keeps them raised.
                        if (App.Database.GetItemsNotRead().Count() > 0)
                        {
                            Device.BeginInvokeOnMainThread(this.updateToolbarItem);
                            try
                            {
                                DependencyService.Get<IBadge>().DisplayBadge(App.Database.GetItemsNotRead().Count());
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Notifies only when this poll saved something and the notifications
                        // setting is on; the count passed is all unread items.
                        if (dbUpdateCheck && App.localSettingsDB.GetNotifications())
                            DependencyService.Get<ILocalNotifications>().SendLocalNotification(this.newsTitle, this.newsDescription, App.Database.GetItemsNotRead().Count());
                    }
                    catch (Exception)
                    {
                    }

                    // The next poll is scheduled whether or not this one got through.
                    Device.BeginInvokeOnMainThread(this.starttimer);
                });
                return false;
            });
        }

        void updateToolbarItem()
        {
            try
            {
                // iOS changes the existing item's icon in place.
                if (Device.OS.Equals(TargetPlatform.iOS))
                {
                    this.toolbarItem.Icon = "news_update";
                }
                else
                {
                    // Other platforms remove the item at index 0 and add a fresh one, then keep it
                    // in toolbarItem so toolbarAction resets the right item.
                    if (this.ToolbarItems.Count() > 0)
                        this.ToolbarItems.RemoveAt(0);

                    this.toolbarItem = new ToolbarItem("News", "news_update", () => {
                        this.toolbarAction();
                    });

                    this.ToolbarItems.Add(this.toolbarItem);
                }
            }
            catch (Exception)
            {
            }
        }

        void starttimer()
        {
            User userLoaded = new User();
            // A missing interval falls back to "0.5", read as minutes.
            if (userLoaded.poll_interval == null)
                userLoaded.poll_interval = "0.5"; //put default here
            // Parsed with the invariant culture so "0.5" is read with a dot everywhere; 0.5 * 60
            // gives a 30 second wait.
            fetchNews(Convert.ToDouble(userLoaded.poll_interval, System.Globalization.CultureInfo.InvariantCulture) * 60);
        }
    }
}
