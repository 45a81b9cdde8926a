/*
 * Shows a gallery image that opens the matching external gallery web page when tapped. Each time
 * the page appears, old gesture recognizers are removed and one new recognizer is added. The
 * language comes from the culture stored in Application properties if one is stored, otherwise
 * from the device culture via the ILocalize dependency service. German selects the De image and
 * URL, and every other culture falls back to the English pair.
 */
using System;
using MelbeRen.Models;
using Xamarin.Forms;

namespace MelbeRen
{
    public partial class GalleryPage : ContentPage
    {
	    /// <summary>
	    /// The scheme is kept separate and prefixed at tap time so that new Uri receives an
	    /// absolute address.
	    /// </summary>
	    const string http = "http://";
	    const string url_gallery_en = "intranet.company.example/en/gallery/pictures/?tx_yag_pi1%5Bc402%5D%5BgalleryUid%5D=20&tx_yag_pi1%5Baction%5D=index&tx_yag_pi1%5Bcontroller%5D=Gallery&cHash=4d874c32edb047decd220e6ee89d592d";
	    const string url_gallery_de = "intranet.company.example/de/galerie/fotos/?tx_yag_pi1%5Bc402%5D%5BgalleryUid%5D=20&tx_yag_pi1%5Baction%5D=index&tx_yag_pi1%5Bcontroller%5D=Gallery&cHash=4d874c32edb047decd220e6ee89d592d";

	    public GalleryPage()
	    {
		    InitializeComponent();
	    }

	    protected override void OnAppearing()
	    {
		    base.OnAppearing();

		    // Clearing first stops repeated appearances from stacking recognizers. Without it, one
		    // tap would open the page once per earlier appearance.
		    galleryLink.GestureRecognizers.Clear();

		    string language = null;
		    if (Application.Current.Properties.ContainsKey(MelbeRenCulture.Culture))
		    {
			    language = Application.Current.Properties[MelbeRenCulture.Culture] as string;

			    // string.Equals is an exact, case-sensitive ordinal match, so any stored value
			    // other than CultureInfoDe takes the English branch.
			    if (language.Equals(MelbeRenCulture.CultureInfoDe))
			    {
				    galleryLink.Source = ImageSource.FromFile("galleryDe.png");
				    galleryLink.GestureRecognizers.Add(new TapGestureRecognizer
				    {
					    Command = new Command(() =>
					    {
						    Device.OpenUri(new Uri(http + url_gallery_de));
					    })
				    });
			    }
			    else
			    {
				    galleryLink.Source = ImageSource.FromFile("galleryEn.png");
				    galleryLink.GestureRecognizers.Add(new TapGestureRecognizer
				    {
					    Command = new Command(() =>
					    {
						    Device.OpenUri(new Uri(http + url_gallery_en));
					    })
				    });
			    }
		    }
		    else
		    {
			    var currentCultureInfo = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
			    // Compares the full culture name, so a regional name that differs from
			    // CultureInfoDe goes to English.
			    if (currentCultureInfo.Name.Equals(MelbeRenCulture.CultureInfoDe))
			    {
				    galleryLink.Source = ImageSource.FromFile("galleryDe.png");
				    galleryLink.GestureRecognizers.Add(new TapGestureRecognizer
				    {
					    Command = new Command(() =>
					    {
							Device.OpenUri(new Uri(http + url_gallery_de));
					    })
				    });
			    }
			    else
			    {
				    galleryLink.Source = ImageSource.FromFile("galleryEn.png");
				    galleryLink.GestureRecognizers.Add(new TapGestureRecognizer
				    {
					    Command = new Command(() =>
					    {
							// Only this branch catches exceptions from opening the URI; the other
							// three let them propagate.
							try
							{
						Device.OpenUri(new Uri(http + url_gallery_en));
							}
							catch(Exception){ }
					    })
				    });
			    }
		    }
	    }
	}
}
