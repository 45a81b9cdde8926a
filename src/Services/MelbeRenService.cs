/*
 * Carries the app's back-end calls over one shared HttpClient, resolving each relative path
 * against the server setting. DoLogin has to come first, since the token it stores is what Send
 * attaches to every later call as a bearer header. Get and Post wrap Send and turn the JSON reply
 * into the requested model, so each public call is one request and one deserialization.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using MelbeRen.Helpers;
using MelbeRen.Models;

[assembly: Dependency(typeof(MelbeRen.Services.MelbeRenService))]

namespace MelbeRen.Services
{
	/// <summary>
	/// MelbeRenInterface over HTTP: the back end's address is the MELBEREN_SERVER setting; the token
	/// from sign-in is kept in Settings.AuthToken and sent with every later call.
	/// </summary>
	public class MelbeRenService : MelbeRenInterface
	{
		static readonly HttpClient client = new HttpClient();

		public User Profile { get; private set; }

		static Uri Address(string path)
		{
			// Relative resolution follows Uri rules: without a trailing slash the base's last
			// segment is replaced, so a base ending in /app with path api/news gives /api/news.
			return new Uri(new Uri(Environment.GetEnvironmentVariable("MELBEREN_SERVER")), path);
		}

		async Task<string> Send(HttpMethod method, string path, Dictionary<string, string> form = null)
		{
			var request = new HttpRequestMessage(method, Address(path));
			if (form != null)
				request.Content = new FormUrlEncodedContent(form);
			// With no token stored, the header still goes out, but with an empty credential.
			request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Settings.AuthToken ?? string.Empty);
			var response = await client.SendAsync(request).ConfigureAwait(false);
			// The status code is not looked at, so an error reply's body is deserialized like a
			// success and its problem shows up in the model's error part.
			return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
		}

		async Task<T> Get<T>(string path)
		{
			return JsonConvert.DeserializeObject<T>(await Send(HttpMethod.Get, path).ConfigureAwait(false));
		}

		async Task<T> Post<T>(string path, Dictionary<string, string> form)
		{
			return JsonConvert.DeserializeObject<T>(await Send(HttpMethod.Post, path, form).ConfigureAwait(false));
		}

		public async Task<MelbeRenError> DoLogin(string username, string password)
		{
			var form = new Dictionary<string, string> { { "grant_type", "password" }, { "username", username }, { "password", password } };
			// Sign-in goes around Send, so no Authorization header is sent with it.
			var response = await client.PostAsync(Address("token"), new FormUrlEncodedContent(form)).ConfigureAwait(false);
			string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			// A null return means success; only on success are the token and Profile set.
			if (!response.IsSuccessStatusCode)
				return JsonConvert.DeserializeObject<MelbeRenError>(json);

			Settings.AuthToken = JsonConvert.DeserializeObject<Login>(json).access_token;
			Profile = await Get<User>("api/user").ConfigureAwait(false);
			return null;
		}

		public Task<NewsModel> GetNewsAsync(string timestamp)
		{
			// A null timestamp is sent as an empty since value.
			return Get<NewsModel>("api/news?since=" + Uri.EscapeDataString(timestamp ?? string.Empty));
		}

		public Task<EventList> GetEventsAsync()
		{
			return Get<EventList>("api/events");
		}

		public Task<string> RegisterEvent(string eventKey, string contacts, string comment)
		{
			var form = new Dictionary<string, string> { { "contacts", contacts }, { "comment", comment ?? string.Empty } };
			// Returns the raw reply text, unparsed, for the caller to read.
			return Send(HttpMethod.Post, "api/events/" + Uri.EscapeDataString(eventKey) + "/register", form);
		}

		public Task<ResourceList> GetResourceList()
		{
			return Get<ResourceList>("api/resources");
		}

		public Task<ReservationStatusResponse> GetReservationStatus(string resourceKey, string fromDate, string toDate)
		{
			return Get<ReservationStatusResponse>("api/resources/" + Uri.EscapeDataString(resourceKey) + "/status?from=" + fromDate + "&to=" + toDate);
		}

		public Task<ResourceList> ReserveResource(string resourceKey, string date, string time, int type)
		{
			var form = new Dictionary<string, string> { { "date", date }, { "time", time }, { "type", type.ToString() } };
			return Post<ResourceList>("api/resources/" + Uri.EscapeDataString(resourceKey) + "/reserve", form);
		}
	}
}
