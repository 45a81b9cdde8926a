using System.Threading.Tasks;
using MelbeRen.Models;

namespace MelbeRen
{
	/// <summary>
	/// Every call of the app to the MelbeRen back end.
	/// </summary>
	public interface MelbeRenInterface
	{
		/// <summary>
		/// Null on success; otherwise the server's refusal.
		/// </summary>
		Task<MelbeRenError> DoLogin(string username, string password);

		/// <summary>
		/// The signed-in user's profile, as the server gave it at the last DoLogin.
		/// </summary>
		User Profile { get; }

		Task<NewsModel> GetNewsAsync(string timestamp);
		Task<EventList> GetEventsAsync();
		Task<string> RegisterEvent(string eventKey, string contacts, string comment);
		Task<ResourceList> GetResourceList();
		Task<ReservationStatusResponse> GetReservationStatus(string resourceKey, string fromDate, string toDate);
		Task<ResourceList> ReserveResource(string resourceKey, string date, string time, int type);
	}
}
