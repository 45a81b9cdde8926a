// Stand-in for a phone platform's Xamarin.Forms services: an Android runtime with one main
// thread, timers, named sizes, and addresses that are recorded instead of opened in a browser.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn
{
	class PlatformServices : IPlatformServices
	{
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		readonly Thread mainThread;

		public PlatformServices()
		{
			mainThread = new Thread(() =>
			{
				SynchronizationContext.SetSynchronizationContext(new MainThreadContext(this));
				foreach (var action in queue.GetConsumingEnumerable())
				{
					try { action(); }
					catch (Exception e) { Console.WriteLine("[phone] unhandled: " + e); }
				}
			}) { IsBackground = true, Name = "main" };
			mainThread.Start();
		}

		class MainThreadContext : SynchronizationContext
		{
			readonly PlatformServices services;
			public MainThreadContext(PlatformServices services) { this.services = services; }
			public override void Post(SendOrPostCallback d, object state) { services.BeginInvokeOnMainThread(() => d(state)); }
			public override void Send(SendOrPostCallback d, object state) { services.Invoke(() => d(state)); }
		}

		public bool IsInvokeRequired { get { return Thread.CurrentThread != mainThread; } }

		public void BeginInvokeOnMainThread(Action action) { queue.Add(action); }

		/// <summary>Runs the action on the main thread and waits for it.</summary>
		public void Invoke(Action action)
		{
			if (!IsInvokeRequired) { action(); return; }
			var done = new TaskCompletionSource<bool>();
			BeginInvokeOnMainThread(() =>
			{
				try { action(); done.SetResult(true); }
				catch (Exception e) { done.SetException(e); }
			});
			done.Task.GetAwaiter().GetResult();
		}

		/// <summary>Repeats while the callback returns true; a relaunch ends the old app's timers.</summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			int launch = Phone.Launches;
			Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() =>
			{
				if (launch == Phone.Launches && callback())
					StartTimer(interval, callback);
			}));
		}

		public string RuntimePlatform { get { return Device.Android; } }

		/// <summary>
		/// Always Light here, whereas Xamarin.Forms on a device reports the system's current theme.
		/// </summary>
		public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

		public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }

		public void OpenUriAction(Uri uri) { Phone.OpenedUris.Add(uri.ToString()); }

		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: case NamedSize.Caption: return 12;
				case NamedSize.Medium: case NamedSize.Subtitle: return 16;
				case NamedSize.Large: return 20;
				case NamedSize.Header: case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name) { return Color.Default; }

		public string GetHash(string input) { return GetMD5Hash(input); }

		public string GetMD5Hash(string input)
		{
			return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
		}

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			return new HttpClient().GetStreamAsync(uri, cancellationToken);
		}

		// Nothing here renders: views measure as empty.
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) { return new SizeRequest(Size.Zero); }

		public IIsolatedStorageFile GetUserStoreForApplication() { return new Storage(); }

		/// <summary>The app's private files (the image cache): a folder in the data folder.</summary>
		class Storage : IIsolatedStorageFile
		{
			static string Full(string path) { return Path.Combine(Phone.DataFolder, "storage", path); }
			public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
			public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }
			public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }
			public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path)))); }
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return OpenFileAsync(path, mode, access, FileShare.Read); }
			public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) { return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share)); }
		}

		public Ticker CreateTicker() { return new PhoneTicker(this); }

		public void QuitApplication() { Environment.Exit(0); }

		class PhoneTicker : Ticker
		{
			readonly PlatformServices services;
			Timer timer;
			public PhoneTicker(PlatformServices services) { this.services = services; }
			protected override void EnableTimer() { timer = new Timer(_ => services.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16); }
			protected override void DisableTimer() { timer?.Dispose(); timer = null; }
		}
	}

	class PhoneInfo : DeviceInfo
	{
		public override Size PixelScreenSize { get { return new Size(Phone.Display.Width, Phone.Display.Height); } }
		public override Size ScaledScreenSize { get { return new Size(Phone.Display.Width / ScalingFactor, Phone.Display.Height / ScalingFactor); } }
		public override double ScalingFactor { get { return Phone.Display.Scale; } }
	}
}
