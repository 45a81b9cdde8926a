/*
 * Builds tappable tiles for recent items. CreateRecent constructs a RecentView, sizes it, fills
 * the image and two labels, and stores an index plus a callback. The tap gesture invokes that
 * callback with the index, so one handler can serve many tiles. The constructor picks the label
 * font size per idiom.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelbeRen{
	public partial class RecentView : ContentView
	{
		/*
		 * class provides the structure for the recent slots
		 * 
		 * A RecentView is a content view containing a RelativeLayout (master), a recent image
		 * and two labels.
		 */

		int index;
		static int imageHeight = 0;
		public delegate void RecentViewDelegate(int index);
		public RecentViewDelegate rvDelegate;
	    public RecentView()
		{
			InitializeComponent();
            var tap = new TapGestureRecognizer();
            // The lambda reads index and rvDelegate at tap time, so it uses the values that
            // CreateRecent assigns after construction.
            tap.Tapped += (s, e) => 
                     {
						   rvDelegate.Invoke(index);
			};
            GestureRecognizers.Add(tap);

		    if (Device.Idiom==TargetIdiom.Phone)
		    {
                recentHeader.FontSize = 13;
                recentFooter.FontSize = 13;
		    }
		    else
		    {
                recentHeader.FontSize = 15;
                recentFooter.FontSize = 15;
            }
		}

		public static ContentView CreateRecent(string _imageSrc, string _header, string _footer, int _index, double width, double height,RecentViewDelegate _rvDelegate)
		{

			var recent = new RecentView();

			recent.WidthRequest = width;
	        recent.HeightRequest = height;
            recent.index = _index;
			recent.rvDelegate = _rvDelegate;

            recent.recentImage.HeightRequest = height / 2;
            // The image is half the tile height wide by 1.3 times that: height 200 gives a 100
            // high by 130 wide image.
            recent.recentImage.WidthRequest=height/2*1.3;
            recent.recentHeader.Text = _header;
            recent.recentHeader.HeightRequest = 20;
            recent.recentFooter.Text = _footer;
		    // The string converts implicitly to an ImageSource, so it can be a file name or an
		    // absolute URI.
		    recent.recentImage.Source = _imageSrc;
		   
			return recent;
		}

		async static void loadImage(string imageSource, Image image)
		{
			/*
			 * loads the image for the adapter
			 */
			Uri uri;
			// Strings that are not absolute URIs are ignored and leave the image source unchanged.
			if (Uri.TryCreate(imageSource, UriKind.Absolute, out uri))
			{
				var task = Task<ImageSource>.Factory.StartNew(() =>
				{
					return ImageSource.FromUri(uri);
				});
				image.Source = await task;

			}
		}
	}
}
