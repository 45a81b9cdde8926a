// The replacement for the MelbeRen back end's work: users and their tokens, events and
// registrations, resources and bookings, news; loaded from a JSON data file, kept in memory.
// Tokens are signed rather than kept, so that they stay good when the server is started again.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace MelbeRenServer
{
	/// <summary>
	/// Load deserializes the data file into a Backend whose public lists hold users, events with
	/// their registrations, resources with slots and bookings, and news, and it turns relative
	/// dates in events, bookings and news into fixed ones. SignIn returns a token made of issue
	/// ticks, an HMAC-SHA256 of those ticks and the username keyed by the password, and the
	/// username. UserOfToken recomputes that signature and checks the token's age, and callers pass
	/// the user it returns to EventsFor, Register, Status and Reserve. These methods read and
	/// change the lists under one shared lock and answer with anonymous objects whose error field
	/// comes from the static Status(status, message).
	/// </summary>
	public class Profile
	{
		public string employee_id { get; set; }
		public string first_name { get; set; }
		public string last_name { get; set; }
		public string email_id { get; set; }
		public string company_name { get; set; }
		public string country_code { get; set; }
		public string poll_interval { get; set; }
	}

	public class UserData
	{
		public string username { get; set; }
		public string password { get; set; }
		public Profile profile { get; set; }
	}

	public class Registration
	{
		public string user { get; set; }
		public string contacts { get; set; }
		public string comment { get; set; }
	}

	public class EventData
	{
		public string event_key { get; set; }
		public string event_title { get; set; }
		public string event_date { get; set; }
		public string short_desc { get; set; }
		public string long_desc { get; set; }
		public string special_notes { get; set; }
		public string www_url { get; set; }
		public string www_gallery { get; set; }
		public string image_url { get; set; }
		public string registration_open { get; set; }
		public string is_recent { get; set; }
		public List<Registration> registrations { get; set; } = new List<Registration>();
	}

	public class SlotTime
	{
		public string time { get; set; }
		public int type { get; set; }
	}

	public class Booking
	{
		public string date { get; set; }
		public string time { get; set; }
		public string user { get; set; }
	}

	public class ResourceData
	{
		public string resource_key { get; set; }
		public string resource_title { get; set; }
		public List<SlotTime> slots { get; set; } = new List<SlotTime>();
		public List<Booking> bookings { get; set; } = new List<Booking>();
	}

	public class NewsData
	{
		public string news_update { get; set; }
		public string updated_on { get; set; }
	}

	public class Backend
	{
		public List<UserData> users { get; set; } = new List<UserData>();
		public List<EventData> events { get; set; } = new List<EventData>();
		public List<ResourceData> resources { get; set; } = new List<ResourceData>();
		public List<NewsData> news { get; set; } = new List<NewsData>();

		/// <summary>How long a token stays good (the token answer's expires_in).</summary>
		public const int TokenSeconds = 86400;

		readonly object locker = new object();

		/// <summary>
		/// Reads the data file; a date written as a day offset ("+3", "-1.5") is counted from now.
		/// </summary>
		public static Backend Load(string path)
		{
			var backend = JsonSerializer.Deserialize<Backend>(File.ReadAllText(path));
			var now = DateTime.Now;
			foreach (var e in backend.events)
				e.event_date = Resolve(e.event_date, now, "yyyyMMdd");
			foreach (var r in backend.resources)
				foreach (var b in r.bookings)
					b.date = Resolve(b.date, now, "yyyyMMdd");
			foreach (var n in backend.news)
				n.updated_on = Resolve(n.updated_on, now, "yyyyMMddHHmmss");
			return backend;
		}

		static string Resolve(string date, DateTime now, string format)
		{
			if (date.StartsWith("+") || date.StartsWith("-"))
				return now.AddDays(double.Parse(date, CultureInfo.InvariantCulture)).ToString(format, CultureInfo.InvariantCulture);
			return date;
		}

		/// <summary>A new token for the right password, else null.</summary>
		public string SignIn(string username, string password)
		{
			lock (locker)
			{
				var user = users.FirstOrDefault(u => u.username == username && u.password == password);
				if (user == null || string.IsNullOrEmpty(username))
					return null;
				return Token(user, DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// "issued.signature.username": the signature is keyed with the user's password, so only
		/// this server (or the user) can make it, and it needs no state.
		/// </summary>
		static string Token(UserData user, string issued)
		{
			using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(user.password)))
				return issued + "." + Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(issued + "." + user.username))) + "." + user.username;
		}

		/// <summary>The user of a token that this server signed within TokenSeconds, else null.</summary>
		public UserData UserOfToken(string token)
		{
			lock (locker)
			{
				var parts = (token ?? string.Empty).Split('.', 3);
				var user = parts.Length == 3 ? users.FirstOrDefault(u => u.username == parts[2]) : null;
				long issued;
				if (user == null || !long.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out issued) || Token(user, parts[0]) != token)
					return null;
				return DateTime.UtcNow.Ticks - issued < TimeSpan.FromSeconds(TokenSeconds).Ticks ? user : null;
			}
		}

		public object EventsFor(UserData user)
		{
			lock (locker)
			{
				return new
				{
					result = events.Select(e => new
					{
						e.event_key, e.event_title, e.event_date, e.short_desc, e.long_desc, e.special_notes,
						e.www_url, e.www_gallery, e.image_url, e.registration_open, e.is_recent,
						is_registered = e.registrations.Any(r => r.user == user.username) ? "Y" : "N"
					}).ToList(),
					error = Status("ok", null)
				};
			}
		}

		public object Register(UserData user, string eventKey, string contacts, string comment)
		{
			lock (locker)
			{
				var e = events.FirstOrDefault(x => x.event_key == eventKey);
				if (e == null)
					return new { error = Status("error", "This event does not exist.") };
				if (e.registrations.Any(r => r.user == user.username))
					return new { error = Status("error", "You are already registered for this event.") };
				if (e.registration_open != "Y" || string.CompareOrdinal(e.event_date, DateTime.Now.ToString("yyyyMMdd")) < 0)
					return new { error = Status("error", "Registration for this event is closed.") };
				e.registrations.Add(new Registration { user = user.username, contacts = contacts, comment = comment });
				return new { error = Status("ok", "Registered.") };
			}
		}

		public object Resources(object error)
		{
			return new { result = resources.Select(r => new { r.resource_key, r.resource_title }).ToList(), error };
		}

		/// <summary>
		/// Each day from..to with the resource's slots: 0 free, 1 booked by someone else, 2 booked
		/// by the caller.
		/// </summary>
		public object Status(UserData user, string resourceKey, string from, string to)
		{
			lock (locker)
			{
				var resource = resources.FirstOrDefault(r => r.resource_key == resourceKey);
				DateTime first, last;
				if (resource == null
					|| !DateTime.TryParseExact(from, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out first)
					|| !DateTime.TryParseExact(to, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out last))
					return new { error = Status("error", "Unknown resource or dates."), result = new object[0] };
				var days = new List<object>();
				for (var day = first; day <= last; day = day.AddDays(1))
				{
					string date = day.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
					days.Add(new
					{
						reservation_status = new
						{
							day = day.DayOfWeek.ToString(),
							date,
							slot = resource.slots.Select(s =>
							{
								var booking = resource.bookings.FirstOrDefault(b => b.date == date && b.time == s.time);
								return new { s.time, s.type, status = booking == null ? 0 : booking.user == user.username ? 2 : 1 };
							}).ToList()
						}
					});
				}
				return new { error = Status("ok", null), result = days };
			}
		}

		public object Reserve(UserData user, string resourceKey, string date, string time)
		{
			lock (locker)
			{
				var resource = resources.FirstOrDefault(r => r.resource_key == resourceKey);
				if (resource == null || !resource.slots.Any(s => s.time == time))
					return Resources(Status("error", "There is no such slot."));
				if (resource.bookings.Any(b => b.date == date && b.time == time))
					return Resources(Status("error", "This slot is already booked."));
				resource.bookings.Add(new Booking { date = date, time = time, user = user.username });
				return Resources(Status("ok", "Booked."));
			}
		}

		/// <summary>News updated after the timestamp, and the time of the latest news.</summary>
		public object NewsSince(string since)
		{
			lock (locker)
			{
				return new
				{
					serverTimestamp = new { lastUpdate = news.Select(n => n.updated_on).DefaultIfEmpty(since ?? string.Empty).Max() },
					error = Status("ok", null),
					result = news.Where(n => string.IsNullOrEmpty(since) || string.CompareOrdinal(n.updated_on, since) > 0).ToList()
				};
			}
		}

		public static object Status(string status, string message)
		{
			return new { status, message };
		}
	}
}
