// The phone stand-in: sets up what a Xamarin.Forms phone platform would (services, idiom, the
// device services, alerts, the page life cycle as a phone's renderers drive it) and starts App.
// What a phone would show (alerts, opened addresses, badge, notifications, e-mails) is printed
// and recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MelbeRen;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace PhoneStandIn
{
	public static class Phone
	{
		static PlatformServices services;
		static List<Page> visible = new List<Page>();
		static readonly HashSet<Page> hooked = new HashSet<Page>();

		public static readonly Recorded<string> Alerts = new Recorded<string>("alert");
		public static readonly Recorded<string> OpenedUris = new Recorded<string>("open");
		public static readonly Recorded<int> Badges = new Recorded<int>("badge");
		public static readonly Recorded<string> Notifications = new Recorded<string>("notification");
		public static readonly Recorded<string> Emails = new Recorded<string>("e-mail to");

		/// <summary>How alerts are answered: the accept button unless set otherwise.</summary>
		public static bool AlertAnswer = true;

		public static App App { get; private set; }

		/// <summary>How many times an App was started; timers end with their launch.</summary>
		internal static int Launches { get; private set; }

		public static IDisplay Display { get { return Resolver.Resolve<IDevice>().Display; } }

		public static LocalizeService Localize { get { return (LocalizeService)DependencyService.Get<ILocalize>(); } }

		public static string DataFolder
		{
			get { return Environment.GetEnvironmentVariable("MELBEREN_DATA") ?? "data"; }
		}

		public static void Start()
		{
			if (services != null)
				return;
			services = new PlatformServices();
			Device.PlatformServices = services;
			Device.Info = new PhoneInfo();
			Device.SetIdiom(TargetIdiom.Phone);
			ExpressionSearch.Default = new PhoneExpressionSearch();
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();
			DependencyService.Register<ISQLite, SQLiteService>();
			DependencyService.Register<ILocalize, LocalizeService>();
			DependencyService.Register<ICredentials, CredentialsService>();
			DependencyService.Register<IBadge, BadgeService>();
			DependencyService.Register<ILocalNotifications, LocalNotificationsService>();
			DependencyService.Register<IEmail, EmailService>();
			var device = new PhoneDevice();
			Resolver.Register<IDevice>(device);
			Resolver.Register<IDisplay>(device.Display);

			MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, alert) =>
			{
				Alerts.Add(alert.Title + ": " + alert.Message);
				alert.SetResult(alert.Accept != null && AlertAnswer);
			});
		}

		/// <summary>Creates App on the main thread and shows its pages as a phone would.</summary>
		public static App Launch()
		{
			Invoke(() =>
			{
				visible = new List<Page>();
				Launches++;
				App = new App();
				App.PropertyChanged += (sender, e) => { if (e.PropertyName == "MainPage") Refresh(); };
				App.ModalPushed += (sender, e) => Refresh();
				App.ModalPopped += (sender, e) => Refresh();
				Refresh();
			});
			return App;
		}

		/// <summary>
		/// The pages a phone shows: the top modal page or MainPage, then each container's current
		/// page. Pages that leave it disappear, pages that join it appear.
		/// </summary>
		static void Refresh()
		{
			var chain = new List<Page>();
			Page page = App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
			for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
			{
				chain.Add(page);
				page.IsPlatformEnabled = true;
				if (hooked.Add(page) && page is IPageContainer<Page>)
					page.PropertyChanged += (sender, e) => { if (e.PropertyName == "CurrentPage") Refresh(); };
			}
			var left = visible.Except(chain).Reverse().ToList();
			var joined = chain.Except(visible).ToList();
			visible = chain;
			if (joined.Count > 0)
				Print("shown: " + string.Join(" > ", chain.Select(p => p.GetType().Name)));
			foreach (var gone in left)
				gone.SendDisappearing();
			foreach (var shown in joined)
				shown.SendAppearing();
		}

		/// <summary>The app brought back to the front, as from a tapped notification: its pages disappear and appear again.</summary>
		public static void Resume()
		{
			foreach (var page in visible.AsEnumerable().Reverse())
				page.SendDisappearing();
			visible = new List<Page>();
			Refresh();
		}

		public static IList<Page> Visible { get { return visible; } }

		public static void Invoke(Action action) { services.Invoke(action); }

		public static T Invoke<T>(Func<T> func)
		{
			T result = default(T);
			services.Invoke(() => result = func());
			return result;
		}

		/// <summary>Waits until the condition, checked on the main thread, holds.</summary>
		public static bool WaitFor(Func<bool> condition, int seconds = 10)
		{
			var end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				if (Invoke(condition))
					return true;
				Thread.Sleep(50);
			}
			return false;
		}

		// A user's touches, as a phone's renderers pass them on.
		public static void Click(Button button) { Invoke(() => ((IButtonController)button).SendClicked()); }
		public static void Tap(View view) { Invoke(() => { foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view); }); }
		public static void Tap(Cell cell) { Invoke(() => typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cell, null)); }
		public static void Tap(MenuItem item) { Invoke(() => ((IMenuItemController)item).Activate()); }

		internal static void Print(string text) { Console.WriteLine("[phone] " + text); }

		class SystemResources : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources() { return new ResourceDictionary(); }
		}
	}

	/// <summary>What the phone showed, printed as it is added and read from any thread.</summary>
	public class Recorded<T> : IEnumerable<T>
	{
		readonly List<T> items = new List<T>();
		readonly string label;

		public Recorded(string label) { this.label = label; }

		public int Count { get { lock (items) return items.Count; } }
		public void Add(T item)
		{
			lock (items)
				items.Add(item);
			Phone.Print(label + " " + item);
		}
		public void Clear() { lock (items) items.Clear(); }
		public IEnumerator<T> GetEnumerator() { lock (items) return items.ToList().GetEnumerator(); }
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
