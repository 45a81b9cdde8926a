using System.Collections.Generic;
using System.Globalization;
using SQLite;

namespace MelbeRen
{
	// Services that each phone platform implements and registers with DependencyService.

	public interface ISQLite
	{
		SQLiteConnection GetConnection();
	}

	public interface ILocalize
	{
		CultureInfo GetCurrentCultureInfo();
		void SetDeviceLanguage(string language);
		/// <summary>
		/// The tab labels in TabsPage.TabIndex order.
		/// </summary>
		void SetTabText(List<string> labels);
	}

	public interface IBadge
	{
		void DisplayBadge(int count);
	}

	public interface ILocalNotifications
	{
		void SendLocalNotification(string title, string description, int count);
	}

	public interface ICredentials
	{
		void SaveCredentials(string username, string password);
		void DeleteCredentials();
		string Username { get; }
		string Password { get; }
	}

	public interface IEmail
	{
		void SendEmail(string to, string subject);
	}
}
