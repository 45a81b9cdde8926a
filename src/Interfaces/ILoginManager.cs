/*
 * Two actions a login flow can call: show the root page, or log out.
 */
namespace MelbeRen
{
	public interface ILoginManager
	{
		void ShowRootPage();
		void Logout();
	}
}
