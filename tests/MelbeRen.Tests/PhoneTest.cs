using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MelbeRen;
using MelbeRenServer;
using Microsoft.AspNetCore.Builder;
using PhoneStandIn;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelbeRen.Tests
{
	/// <summary>
	/// Each test gets a new phone (an empty data folder, en-US) and its own back-end replacement
	/// on a loopback port, started from the shipped data file.
	/// </summary>
	public abstract class PhoneTest : IDisposable
	{
		readonly WebApplication server;
		protected readonly Backend Backend;

		protected PhoneTest()
		{
			Phone.Start();
			server = MelbeRenServer.Program.Create(new[] { "--urls", "http://127.0.0.1:0" });
			server.StartAsync().GetAwaiter().GetResult();
			Backend = MelbeRenServer.Program.Backend;
			Environment.SetEnvironmentVariable("MELBEREN_SERVER", server.Urls.First() + "/");
			Environment.SetEnvironmentVariable("MELBEREN_DATA", Directory.CreateTempSubdirectory("melberen").FullName);
			Phone.AlertAnswer = true;
			Phone.Alerts.Clear();
			Phone.OpenedUris.Clear();
			Phone.Badges.Clear();
			Phone.Notifications.Clear();
			Phone.Emails.Clear();
			Phone.Invoke(() => Phone.Localize.SetDeviceLanguage("en-US"));
		}

		/// <summary>Starts the app as a new process would: App's static databases are opened anew.</summary>
		protected static App Restart()
		{
			foreach (var name in new[] { "database", "userDataBase", "localSettings" })
				typeof(App).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			return Phone.Launch();
		}

		/// <summary>Cuts the phone off from the back end, or joins it again.</summary>
		protected void Offline(bool offline)
		{
			Environment.SetEnvironmentVariable("MELBEREN_SERVER", offline ? "http://127.0.0.1:1/" : server.Urls.First() + "/");
		}

		/// <summary>The shown page of that type, once it is shown.</summary>
		protected static T Shown<T>() where T : Page
		{
			Assert.True(Device.IsInvokeRequired, "Shown waits, so it cannot run on the main thread");
			T page = null;
			Phone.WaitFor(() => (page = Phone.Visible.OfType<T>().FirstOrDefault()) != null);
			return page;
		}

		protected static void Type(Page page, string entry, string text)
		{
			Phone.Invoke(() => page.FindByName<Entry>(entry).Text = text);
		}

		protected static void Click(Page page, string button)
		{
			Phone.Click(Phone.Invoke(() => page.FindByName<Button>(button)));
		}

		/// <summary>A list's rows, made as a phone's list renderer makes them.</summary>
		protected static Cell[] Cells(ListView list)
		{
			return Phone.Invoke(() =>
			{
				var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
				return Enumerable.Range(0, items.Count).Select(i => items[i]).ToArray();
			});
		}

		protected static T Find<T>(Cell cell) where T : View
		{
			return Phone.Invoke(() => ((ViewCell)cell).View.LogicalChildren.OfType<View>()
				.SelectMany(v => new[] { v }.Concat(v.LogicalChildren.OfType<View>())).OfType<T>().First());
		}

		protected static RootPage SignIn(string username = "anna", string password = "anna123")
		{
			Restart();
			var login = Shown<LoginPage>();
			Type(login, "username", username);
			Type(login, "password", password);
			Click(login, "signin");
			Assert.True(Phone.WaitFor(() => Phone.App.MainPage is RootPage));
			return (RootPage)Phone.App.MainPage;
		}

		public void Dispose()
		{
			server.StopAsync().GetAwaiter().GetResult();
		}
	}
}
