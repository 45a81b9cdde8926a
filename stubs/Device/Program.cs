// The phone stand-in's start: no Xamarin.Forms phone platform runs here, so this console program
// does a phone's part (see Phone) and runs App until it is stopped (Ctrl-C).
using System.Threading;

namespace PhoneStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Phone.Start();
			Phone.Launch();
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
