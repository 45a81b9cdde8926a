/*
 * Shows an information page with a row of tappable header labels; each header swaps a content area
 * for a different set of images, headings, texts and link labels, all built in code. One shared
 * tap recognizer sends every header tap to Handle_Clicked. Handle_Clicked moves the red bold
 * highlight from the previous header to the tapped one, then picks a builder method from the
 * header's StyleId. Each builder clears tabContent and refills it in display order, so the area
 * holds one section at a time. The selected section is rebuilt whenever the page appears. A
 * "reload" message from SettingsPage re-reads the localized title and header texts on the main
 * thread.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using Xamarin.Forms;
using XLabs.Platform.Device;
using XLabs.Ioc;
using MelbeRen.Globalization;

namespace MelbeRen
{
    public partial class InfoPage : ContentPage
    {
        /// <summary>
        /// The header label that is currently highlighted. It is set in the constructor before any
        /// tap, so Handle_Clicked can always reset it without a null check. It also tells
        /// OnAppearing which section to rebuild.
        /// </summary>
        private PaddedLabel selectedButton;

        /// <summary>
        /// Font sizes shared by every builder method: 18 for red section headings, 14 for body
        /// text. Link labels do not set a size and keep the platform default.
        /// </summary>
        int titleFontSize = 18;
        int textFontSize = 14;
        /// <summary>
        /// Section titles use MelbeRenColor.Red, while the selected header uses Color.Red. These are
        /// separate values.
        /// </summary>
        private Color redColor = MelbeRenColor.Red;
        /// <summary>
        /// Colour for labels that act as links, because they carry a tap recognizer that opens a
        /// URI. Plain body text keeps the default colour.
        /// </summary>
        private Color blueColor = MelbeRenColor.Blue;

        /// <summary>
        /// Highlights the first header and wires taps on the header labels. It sizes the scroll
        /// view per device type, fills the content area with the vision section, and subscribes to
        /// language reloads. InitializeComponent must run first, because Button1..Button5,
        /// infoScrollView and tabContent come from the XAML and are null before it.
        /// </summary>
        public InfoPage()
        {
            InitializeComponent();

            // Starts with Button1 selected so the first Handle_Clicked call has a previous header
            // to reset. The highlight style here matches the one Handle_Clicked applies.
            selectedButton = Button1;
            selectedButton.TextColor = Color.Red;
            selectedButton.FontAttributes = FontAttributes.Bold;

            // One recognizer instance is added to all four header labels. The tapped label arrives
            // as the sender, and Handle_Clicked uses it to tell the headers apart.
            var tapGestureRecognizer = new TapGestureRecognizer();

            tapGestureRecognizer.Tapped += (sender, e) =>
            {
                // Forwards to the same handler that OnAppearing calls. Tapping and reappearing
                // therefore follow one path for highlighting and for building content.
                Handle_Clicked(sender, e);
            };

            // Only these four labels get the recognizer, so only they can change the section. A
            // label without it never triggers Handle_Clicked.
            Button1.GestureRecognizers.Add(tapGestureRecognizer);
            Button2.GestureRecognizers.Add(tapGestureRecognizer);
            Button3.GestureRecognizers.Add(tapGestureRecognizer);
            Button5.GestureRecognizers.Add(tapGestureRecognizer);

            // A tablet gets a 40-unit scroll view height request and any other idiom gets 70,
            // including desktop or unknown idioms. For example, a phone takes the else branch and
            // requests 70.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                infoScrollView.HeightRequest = 40;
            }
            else
            {
                infoScrollView.HeightRequest = 70;
            }
            
            // Fills the content area right away so the page is not empty before OnAppearing runs.
            // OnAppearing then rebuilds whichever section is selected.
            showVision();

            // Listens for the "reload" message sent by a SettingsPage instance. The subscription
            // is keyed to this page, and the shown code never unsubscribes it.
            MessagingCenter.Subscribe<SettingsPage>(this, "reload", sender =>
            {
                // The message may arrive off the UI thread, and Xamarin.Forms views must be
                // changed on the main thread. The refresh is therefore queued there instead of run
                // inline.
                Device.BeginInvokeOnMainThread(() =>
                {
                    reload();
                });
            });
        }

        /// <summary>
        /// Re-reads the page title and the four header texts from AppResources, which picks up a
        /// changed UI language. It does not rebuild tabContent. The section on screen keeps its old
        /// strings until Handle_Clicked runs again, for example on the next tap or in OnAppearing.
        /// </summary>
        public void reload()
        {
            this.Title = AppResources.InfoTabLabel;
            Button1.Text = AppResources.InfoVision;
            Button2.Text = AppResources.InfoTeam;
            Button3.Text = AppResources.InfoBalance;
            Button5.Text = AppResources.InfoInfraIndoor;
        }
        
        /// <summary>
        /// Builds the vision section in this order: an image, heading/text pairs, two more images,
        /// and a tappable label. Trailing "\n\n" on text labels makes the vertical gap between
        /// blocks, since the views are stacked with no extra spacing set here.
        /// </summary>
        private void showVision()
        {
            var visionImg = new Image { Aspect = Aspect.AspectFit };
            visionImg.Source = ImageSource.FromFile("vision.jpg");

            var visionTitle = new Label { Text = AppResources.visionTitleLabel, TextColor = redColor, FontSize = titleFontSize };
            var visionText = new Label { Text = AppResources.visionText1Label + "\n\n", FontSize = textFontSize };

            var visionAimTitle = new Label { Text = AppResources.visionAimTitleLabel, TextColor = redColor, FontSize = titleFontSize };
            // Joins six resource strings into one label as a "* " bullet list. Each item after the
            // first is preceded by "\n* ", and the label ends with a blank line. If any resource
            // is empty, its bullet still shows as a bare "* ".
            var visionAim = new Label { Text = "* " + AppResources.visionAimText2Pt1Label + "\n* " + AppResources.visionAimText2Pt2Label + "\n* " + AppResources.visionAimText2Pt3Label + "\n* " + AppResources.visionAimText2Pt4Label + "\n* " + AppResources.visionAimText2Pt5Label + "\n* " + AppResources.visionAimText2Pt6Label + "\n\n", FontSize = textFontSize };


            var visionOffersTitle = new Label { Text = AppResources.visionOffersTitleLabel, TextColor = redColor, FontSize = titleFontSize };
            // Same bullet pattern as the aim list. Here each item also carries a trailing space
            // before its newline.
            var visionOffers = new Label { Text = "* " + AppResources.visionOffersPt1Label + " \n* " + AppResources.visionOffersPt2Label + " \n* " + AppResources.visionOffersPt3Label + " \n* " + AppResources.visionOffersPt4Label + " \n* " + AppResources.visionOffersPt5Label + " \n* " + AppResources.visionOffersPt6Label + " \n\n", FontSize = textFontSize };


            var visionYear1 = new Image { Aspect = Aspect.AspectFit };
            visionYear1.Source = ImageSource.FromFile("vision2.jpg");

            var visionYear2 = new Image { Aspect = Aspect.AspectFit };
            visionYear2.Source = ImageSource.FromFile("vision3.jpg");

            var visionImgMgz = new Label { Text = AppResources.visionMgzLabel + "\n\n", FontSize = textFontSize };
            // This label is the only interactive view in the section. Its tap target comes from
            // AppResources.visionMgzLink, not from the displayed text.
            var visionImgMgzLink = new Label { Text = AppResources.visionMgzLinkLbl + "\n\n", FontSize = textFontSize };
            visionImgMgzLink.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // new Uri throws UriFormatException if the resource string is not an absolute
                    // URI. The exception would surface inside the tap command, not while building
                    // the page.
                    Device.OpenUri(new Uri(AppResources.visionMgzLink));
                })
            });

            // Clearing first removes the previous section's views. The Add calls that follow set
            // the on-screen order, top to bottom.
            tabContent.Children.Clear();
            tabContent.Children.Add(visionImg);
            tabContent.Children.Add(visionTitle);
            tabContent.Children.Add(visionText);
            tabContent.Children.Add(visionAimTitle);
            tabContent.Children.Add(visionAim);
            tabContent.Children.Add(visionOffersTitle);
            tabContent.Children.Add(visionOffers);
            tabContent.Children.Add(visionYear1);
            tabContent.Children.Add(visionYear2);
            tabContent.Children.Add(visionImgMgz);
            tabContent.Children.Add(visionImgMgzLink);

        }

        /// <summary>
        /// Builds the team section from three repeated blocks: photo, red name label, and a
        /// FormattedString with a bold contact line. The names and contact strings are fixed in
        /// code and are not localized, unlike the surrounding texts.
        /// </summary>
        private void showTeam()
        {
            var teamTitle = new Label { Text = AppResources.teamTitleLabel + "\n", TextColor = redColor, FontSize = titleFontSize };

            var teamImg1 = new Image { Aspect = Aspect.AspectFit };
            teamImg1.Source = ImageSource.FromFile("markus.jpg");

            var teamHaraldTitle = new Label { Text = "Markus Lehner", TextColor = redColor, FontSize = textFontSize };

            // A FormattedString lets one label mix a plain body span with a bold span. The
            // label-level FontSize of 14 applies to both spans because neither sets its own size.
            var teamText1 = new FormattedString();
            teamText1.Spans.Add(new Span { Text = AppResources.teamText1Pt1Label + "\n\n" + AppResources.teamText1Pt2Label + "\n" + AppResources.teamText1Pt3Label + "\n\n" });
            teamText1.Spans.Add(new Span { Text = "markus.lehner@company.example\n\n", FontAttributes = FontAttributes.Bold });

            var teamHaraldText = new Label { FormattedText = teamText1, FontSize = textFontSize };

            var teamImg2 = new Image { Aspect = Aspect.AspectFit };
            teamImg2.Source = ImageSource.FromFile("sabine.jpg");

            var christinaTitle = new Label { Text = "Sabine Koller", TextColor = redColor, FontSize = textFontSize };

            var teamText3 = new FormattedString();
            // Six resource strings with a blank line between most of them. The fifth and sixth are
            // separated by a single newline, so they read as adjacent lines.
            teamText3.Spans.Add(new Span { Text = AppResources.teamText2Pt1Label + "\n\n" + AppResources.teamText2Pt2Label + "\n\n" + AppResources.teamText2Pt3Label + "\n\n" + AppResources.teamText2Pt4Label + "\n\n" + AppResources.teamText2Pt5Label + "\n" + AppResources.teamText2Pt6Label + "\n\n" });
            teamText3.Spans.Add(new Span { Text = "sabine.koller@company.example\n\n", FontAttributes = FontAttributes.Bold });

            var teamChristinaText = new Label { FormattedText = teamText3, FontSize = textFontSize };

            var teamImg3 = new Image { Aspect = Aspect.AspectFit };
            teamImg3.Source = ImageSource.FromFile("julia.jpg");

            var ivonneMayrTitle = new Label { Text = "Julia Berger", TextColor = redColor, FontSize = textFontSize };

            var teamText5 = new FormattedString();
            // This span ends with "Email:" and the next bold span starts with a space. Together
            // they render "Email: " followed by the bold address on the same line.
            teamText5.Spans.Add(new Span { Text = AppResources.teamText3Pt1Label + "\n\n" + AppResources.teamText3Pt2Label + "\n\n" + AppResources.teamText3Pt3Label + "\n\n" + AppResources.teamText3Pt4Label + "\n\nTel. 0123 / 456 / 7890\nEmail:" });
            teamText5.Spans.Add(new Span { Text = " julia.berger@company.example\n\n", FontAttributes = FontAttributes.Bold });
            var teamIvonneText = new Label { FormattedText = teamText5, FontSize = textFontSize };

            // The order here alternates photo, name, then text for each person. Reordering these
            // calls reorders the page, because the section has no other layout logic.
            tabContent.Children.Clear();
            tabContent.Children.Add(teamTitle);
            tabContent.Children.Add(teamImg1);
            tabContent.Children.Add(teamHaraldTitle);
            tabContent.Children.Add(teamHaraldText);
            tabContent.Children.Add(teamImg2);
            tabContent.Children.Add(christinaTitle);
            tabContent.Children.Add(teamChristinaText);
            tabContent.Children.Add(teamImg3);
            tabContent.Children.Add(ivonneMayrTitle);
            tabContent.Children.Add(teamIvonneText);

        }

        /// <summary>
        /// Builds the balance section: headings with texts, a tappable feedback address, two
        /// external test links, a quoted verse, an image, and a closing link. Each tappable label
        /// gets its own recognizer and command, which captures that label's target.
        /// </summary>
        private void showBalance()
        {
            var balanceImg1 = new Image { Aspect = Aspect.AspectFit };
            balanceImg1.Source = ImageSource.FromFile("balance.jpg");

            var balanceTitle1 = new Label { Text = AppResources.balanceTitle1, TextColor = redColor, FontSize = titleFontSize };
            var balanceText1 = new FormattedString();
            balanceText1.Spans.Add(new Span { Text = AppResources.balanceText1 + "\n\n" });
            var balanceText1Label = new Label { FormattedText = balanceText1, FontSize = textFontSize };

            var balanceTitle2 = new Label { Text = AppResources.balanceTitle2, TextColor = redColor, FontSize = titleFontSize };
            var balanceText2 = new FormattedString();
            // The body is built from nine resource strings. Parts 1–3 are paragraphs; parts 4–6
            // become a "* " bullet list; parts 7–9 are paragraphs again. The separators decide
            // this, so a new list item needs its own "\n* " prefix.
            balanceText2.Spans.Add(new Span
            {
                Text = AppResources.balanceText2Pt1 + "\n\n" + AppResources.balanceText2Pt2 + "\n\n" + AppResources.balanceText2Pt3
                       + "\n\n* " + AppResources.balanceText2Pt4 + "\n* " + AppResources.balanceText2Pt5 + "\n* " + AppResources.balanceText2Pt6
                       + "\n\n" + AppResources.balanceText2Pt7 + "\n\n" + AppResources.balanceText2Pt8 + "\n\n" + AppResources.balanceText2Pt9
            });

            var balanceText2Label = new Label { FormattedText = balanceText2, FontSize = textFontSize };

            // The bold address is shown as text, and tapping it opens a mailto URI built below.
            // Both the shown text and the URI are fixed strings, not resources.
            var feedback2 = new FormattedString();
            feedback2.Spans.Add(new Span { Text = "movement@company.example\n\n", FontAttributes = FontAttributes.Bold });
            var feedbackLabel2 = new Label { FormattedText = feedback2, FontSize = textFontSize };
            var subject = "Give your feedback here:";
            var emailSubject = "MelbeRen Feedback";
            // The text held in `subject` goes into the Body parameter, and `emailSubject` goes
            // into the Subject parameter. Both are embedded as written, spaces included, and
            // nothing escapes them here.
            var strMailTo = "mailto:movement@company.example?Subject=" + emailSubject + "&Body=" + subject;
            feedbackLabel2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(strMailTo));
                })
            });

            var balanceTitle3 = new Label { Text = AppResources.balanceTitle3, TextColor = redColor, FontSize = titleFontSize };
            var balanceText3 = new FormattedString();
            // Seven resource strings become a bullet list. Each item, including the last, ends
            // with a newline.
            balanceText3.Spans.Add(new Span { Text = "* " + AppResources.balanceText3Pt1 + "\n* " + AppResources.balanceText3Pt2 + "\n* " + AppResources.balanceText3Pt3 + "\n* " + AppResources.balanceText3Pt4
                                     + "\n* " + AppResources.balanceText3Pt5 + "\n* " + AppResources.balanceText3Pt6 + "\n* " + AppResources.balanceText3Pt7 + "\n" });
            var balanceText3Label = new Label { FormattedText = balanceText3, FontSize = textFontSize };

            var balanceTitle4 = new Label { Text = AppResources.balanceTitle4, TextColor = redColor, FontSize = titleFontSize };


            var balanceText4 = new Label { Text = AppResources.balanceText4 + "\n", FontSize = textFontSize };

            // These two labels use blueColor to mark them as links. Each opens its own fixed
            // external address when tapped.
            var balanceOnlineTestLink = new Label { Text = AppResources.balanceOnlineTestLink1, TextColor = blueColor };
            balanceOnlineTestLink.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://www.argeburnout.at/"));
                })
            });

            var balanceStressTestLink = new Label { Text = AppResources.balanceOnlineTestLink2, TextColor = blueColor };
            balanceStressTestLink.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://www.impulstest.at/"));
                })
            });

            // A fixed English verse, not taken from AppResources, so it does not change when
            // reload switches language. The leading and trailing newlines space it from the links
            // above and the image below.
            var balanceText4Wilhelm = new Label { Text = "\n\nA man says - and is proud to say -\n\nhe loves his work indeed\n\nBut when his work takes over\n\nHe is soon not as pleased \n\n(Eugen Roth)\n", FontSize = textFontSize };


            var balanceImg2 = new Image { Aspect = Aspect.AspectFit };
            balanceImg2.Source = ImageSource.FromFile("balance2.jpg");

            var balanceTitle5 = new Label { Text = AppResources.balanceTitle5, TextColor = redColor, FontSize = titleFontSize };
            // Unlike the other body texts, this label is blue and tappable. Its target comes from
            // AppResources.balanceText5Link, so the resource must hold an absolute URI.
            var balanceText5 = new Label { Text = AppResources.balanceText5 + "\n", TextColor = blueColor, FontSize = textFontSize };
            balanceText5.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.balanceText5Link));
                })
            });

            // Adding feedbackLabel2 right after balanceText2Label places the tappable address
            // directly under the text it belongs to.
            tabContent.Children.Clear();
            tabContent.Children.Add(balanceImg1);
            tabContent.Children.Add(balanceTitle1);
            tabContent.Children.Add(balanceText1Label);
            tabContent.Children.Add(balanceTitle2);
            tabContent.Children.Add(balanceText2Label);
            tabContent.Children.Add(feedbackLabel2);
            tabContent.Children.Add(balanceTitle3);
            tabContent.Children.Add(balanceText3Label);
            tabContent.Children.Add(balanceTitle4);
            tabContent.Children.Add(balanceText4);
            tabContent.Children.Add(balanceOnlineTestLink);
            tabContent.Children.Add(balanceStressTestLink);
            tabContent.Children.Add(balanceText4Wilhelm);
            tabContent.Children.Add(balanceImg2);
            tabContent.Children.Add(balanceTitle5);
            tabContent.Children.Add(balanceText5);

        }

        /// <summary>
        /// Builds the outdoor section: one leading image, six heading/text pairs, then five images
        /// at the end. Each text is a single-span FormattedString with a trailing blank line, which
        /// spaces it from the next heading.
        /// </summary>
        private void showOutdoor()
        {
            var outdoorImg1 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg1.Source = ImageSource.FromFile("outdoor.jpg");

            var outdoorTitle1 = new Label { Text = AppResources.outdoorTitle1, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText1 = new FormattedString();
            outdoorText1.Spans.Add(new Span { Text = AppResources.outdoorText1 + "\n\n" });
            var outdoorText1Label = new Label { FormattedText = outdoorText1, FontSize = textFontSize };

            var outdoorTitle2 = new Label { Text = AppResources.outdoorTitle2, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText2 = new FormattedString();
            outdoorText2.Spans.Add(new Span { Text = AppResources.outdoorText2 + "\n\n" });
            var outdoorText2Label = new Label { FormattedText = outdoorText2, FontSize = textFontSize };

            var outdoorTitle3 = new Label { Text = AppResources.outdoorTitle3, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText3 = new FormattedString();
            outdoorText3.Spans.Add(new Span { Text = AppResources.outdoorText3 + "\n\n" });
            var outdoorText3Label = new Label { FormattedText = outdoorText3, FontSize = textFontSize };

            var outdoorTitle4 = new Label { Text = AppResources.outdoorTitle4, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText4 = new FormattedString();
            outdoorText4.Spans.Add(new Span { Text = AppResources.outdoorText4 + "\n\n" });
            var outdoorText4Label = new Label { FormattedText = outdoorText4, FontSize = textFontSize };

            var outdoorTitle5 = new Label { Text = AppResources.outdoorTitle5, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText5 = new FormattedString();
            outdoorText5.Spans.Add(new Span { Text = AppResources.outdoorText5 + "\n\n" });
            var outdoorText5Label = new Label { FormattedText = outdoorText5, FontSize = textFontSize };

            var outdoorTitle6 = new Label { Text = AppResources.outdoorTitle6, TextColor = redColor, FontSize = titleFontSize };
            var outdoorText6 = new FormattedString();
            outdoorText6.Spans.Add(new Span { Text = AppResources.outdoorText6 + "\n\n" });
            var outdoorText6Label = new Label { FormattedText = outdoorText6, FontSize = textFontSize };

            // These five images are created here but added only after all text blocks. They appear
            // as a group at the bottom, not between sections.
            var outdoorImg2 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg2.Source = ImageSource.FromFile("outdoor1.jpg");

            var outdoorImg3 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg3.Source = ImageSource.FromFile("outdoor2.jpg");

            var outdoorImg4 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg4.Source = ImageSource.FromFile("outdoor3.jpg");

            var outdoorImg5 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg5.Source = ImageSource.FromFile("outdoor4.jpg");

            var outdoorImg6 = new Image { Aspect = Aspect.AspectFit };
            outdoorImg6.Source = ImageSource.FromFile("outdoor5.jpg");

            // The first image goes at the top, then the headings and texts in pairs, then the
            // image group. Changing this sequence is the only way to change the layout.
            tabContent.Children.Clear();
            tabContent.Children.Add(outdoorImg1);
            tabContent.Children.Add(outdoorTitle1);
            tabContent.Children.Add(outdoorText1Label);
            tabContent.Children.Add(outdoorTitle2);
            tabContent.Children.Add(outdoorText2Label);
            tabContent.Children.Add(outdoorTitle3);
            tabContent.Children.Add(outdoorText3Label);
            tabContent.Children.Add(outdoorTitle4);
            tabContent.Children.Add(outdoorText4Label);
            tabContent.Children.Add(outdoorTitle5);
            tabContent.Children.Add(outdoorText5Label);
            tabContent.Children.Add(outdoorTitle6);
            tabContent.Children.Add(outdoorText6Label);
            tabContent.Children.Add(outdoorImg2);
            tabContent.Children.Add(outdoorImg3);
            tabContent.Children.Add(outdoorImg4);
            tabContent.Children.Add(outdoorImg5);
            tabContent.Children.Add(outdoorImg6);
        }

        /// <summary>
        /// Builds the indoor section: a leading image, seven headings, groups of blue tappable link
        /// labels and some plain texts, then six images at the end. Some link targets are fixed
        /// strings and others come from AppResources entries ending in "Uri". Either way, a target
        /// that is not an absolute URI makes the Uri constructor throw when that label is tapped.
        /// </summary>
        private void showIndoor()
        {
            var indoorImg1 = new Image { Aspect = Aspect.AspectFit };
            indoorImg1.Source = ImageSource.FromFile("indoor.jpg");

            var indoorTitle1 = new Label { Text = AppResources.indoorTitle1, TextColor = redColor, FontSize = titleFontSize };
            var indoorText1 = new FormattedString();
            // Unlike the other sections, these texts have no trailing newlines. The gap before
            // each following heading comes from that heading's leading "\n\n" instead.
            indoorText1.Spans.Add(new Span { Text = AppResources.indoorText1 });
            var indoorText1Label = new Label { FormattedText = indoorText1, FontSize = textFontSize };
            // Link labels set no FontSize, so they render at the default size instead of
            // textFontSize.
            var indoorText1Link1 = new Label { Text = AppResources.indoorText1Link1, TextColor = blueColor };
            indoorText1Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://intranet.company.example/fileadmin/data/documents/Site_Plan.pdf"));
                })
            });

            var indoorText1Link2 = new Label { Text = AppResources.indoorText1Link2, TextColor = blueColor };
            indoorText1Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://intranet.company.example/fileadmin/data/documents/Massage_Room.pdf"));
                })
            });

            // The "\n\n" prefix adds space above the heading, because the link label before it
            // ends without a newline.
            var indoorTitle2 = new Label { Text = "\n\n" + AppResources.indoorTitle2, TextColor = redColor, FontSize = titleFontSize };
            var indoorText2Link1 = new Label { Text = AppResources.indoorText2Pt1, TextColor = blueColor };
            indoorText2Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://intranet.company.example/fileadmin/data/documents/Fitness_Studio_Opening.pdf"));
                })
            });

            var indoorText2Link2 = new Label { Text = AppResources.indoorText2Pt2, TextColor = blueColor };
            indoorText2Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    // The displayed text and the target come from separate resources,
                    // indoorText2Pt2 and indoorText2Pt2Uri. They must be kept in step for each
                    // language.
                    Device.OpenUri(new Uri(AppResources.indoorText2Pt2Uri));
                })
            });

            var indoorText2Link3 = new Label { Text = AppResources.indoorText2Pt3, TextColor = blueColor };
            indoorText2Link3.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText2Pt3Uri));
                })
            });

            var indoorTitle3 = new Label { Text = "\n\n" + AppResources.indoorTitle3, TextColor = redColor, FontSize = titleFontSize };
            var indoorText3Link1 = new Label { Text = AppResources.indoorText3Pt1, TextColor = blueColor };
            indoorText3Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText3Pt1Uri));
                })
            });

            var indoorText3Link2 = new Label { Text = AppResources.indoorText3Pt2, TextColor = blueColor };
            indoorText3Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText3Pt2Uri));
                })
            });

            var indoorTitle4 = new Label { Text = "\n\n" + AppResources.indoorTitle4, TextColor = redColor, FontSize = titleFontSize };
            var indoorText4Link1 = new Label { Text = AppResources.indoorText4Pt1, TextColor = blueColor };
            indoorText4Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText4Pt1Uri));
                })
            });

            var indoorText4Link2 = new Label { Text = AppResources.indoorText4Pt2, TextColor = blueColor };
            indoorText4Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText4Pt2Uri));
                })
            });

            var indoorText4Link3 = new Label { Text = AppResources.indoorText4Pt3, TextColor = blueColor };
            indoorText4Link3.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText4Pt3Uri));
                })
            });

            var indoorTitle5 = new Label { Text = "\n\n" + AppResources.indoorTitle5, TextColor = redColor, FontSize = titleFontSize };
            var indoorText5Link1 = new Label { Text = AppResources.indoorText5Pt1, TextColor = blueColor };
            indoorText5Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText5Pt1Uri));
                })
            });

            var indoorText5Link2 = new Label { Text = AppResources.indoorText5Pt2, TextColor = blueColor };
            indoorText5Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText5Pt2Uri));
                })
            });

            var indoorText5Link3 = new Label { Text = AppResources.indoorText5Pt3, TextColor = blueColor };
            indoorText5Link3.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri(AppResources.indoorText5Pt3Uri));
                })
            });

            // Section six has only a plain text label and no links.
            var indoorTitle6 = new Label { Text = "\n\n" + AppResources.indoorTitle6, TextColor = redColor, FontSize = titleFontSize };
            var indoorText6 = new FormattedString();
            indoorText6.Spans.Add(new Span { Text = AppResources.indoorText6Pt1 });
            var indoorText6Label = new Label { FormattedText = indoorText6, FontSize = textFontSize };

            // Section seven combines a plain text with two links to fixed documents. All three are
            // added in that order under this heading.
            var indoorTitle7 = new Label { Text = "\n\n" + AppResources.indoorTitle7, TextColor = redColor, FontSize = titleFontSize };
            var indoorText7 = new FormattedString();
            indoorText7.Spans.Add(new Span { Text = AppResources.indoorText7Pt1 });
            var indoorText7Label = new Label { FormattedText = indoorText7, FontSize = textFontSize };
            var indoorText7Link1 = new Label { Text = AppResources.indoorText7Pt2, TextColor = blueColor };
            indoorText7Link1.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://intranet.company.example/fileadmin/data/documents/Building_1_Showers_Changing_Rooms.pdf"));
                })
            });

            var indoorText7Link2 = new Label { Text = AppResources.indoorText7Pt3, TextColor = blueColor };
            indoorText7Link2.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    Device.OpenUri(new Uri("http://intranet.company.example/fileadmin/data/documents/Building_9_Showers_Changing_Rooms.pdf"));
                })
            });

            var indoorImg2 = new Image { Aspect = Aspect.AspectFit };
            indoorImg2.Source = ImageSource.FromFile("indoor1.jpg");

            var indoorImg3 = new Image { Aspect = Aspect.AspectFit };
            indoorImg3.Source = ImageSource.FromFile("indoor2.jpg");

            var indoorImg4 = new Image { Aspect = Aspect.AspectFit };
            indoorImg4.Source = ImageSource.FromFile("indoor3.jpg");

            var indoorImg5 = new Image { Aspect = Aspect.AspectFit };
            indoorImg5.Source = ImageSource.FromFile("indoor4.jpg");

            var indoorImg6 = new Image { Aspect = Aspect.AspectFit };
            indoorImg6.Source = ImageSource.FromFile("indoor5.jpg");

            var indoorImg7 = new Image { Aspect = Aspect.AspectFit };
            indoorImg7.Source = ImageSource.FromFile("indoor6.jpg");

            // The sequence runs heading, then the text or links for each section, with all extra
            // images last. The leading image is placed first.
            tabContent.Children.Clear();
            tabContent.Children.Add(indoorImg1);
            tabContent.Children.Add(indoorTitle1);
            tabContent.Children.Add(indoorText1Label);
            tabContent.Children.Add(indoorText1Link1);
            tabContent.Children.Add(indoorText1Link2);
            tabContent.Children.Add(indoorTitle2);
            tabContent.Children.Add(indoorText2Link1);
            tabContent.Children.Add(indoorText2Link2);
            tabContent.Children.Add(indoorText2Link3);
            tabContent.Children.Add(indoorTitle3);
            tabContent.Children.Add(indoorText3Link1);
            tabContent.Children.Add(indoorText3Link2);
            tabContent.Children.Add(indoorTitle4);
            tabContent.Children.Add(indoorText4Link1);
            tabContent.Children.Add(indoorText4Link2);
            tabContent.Children.Add(indoorText4Link3);
            tabContent.Children.Add(indoorTitle5);
            tabContent.Children.Add(indoorText5Link1);
            tabContent.Children.Add(indoorText5Link2);
            tabContent.Children.Add(indoorText5Link3);
            tabContent.Children.Add(indoorTitle6);
            tabContent.Children.Add(indoorText6Label);
            tabContent.Children.Add(indoorTitle7);
            tabContent.Children.Add(indoorText7Label);
            tabContent.Children.Add(indoorText7Link1);
            tabContent.Children.Add(indoorText7Link2);
            tabContent.Children.Add(indoorImg2);
            tabContent.Children.Add(indoorImg3);
            tabContent.Children.Add(indoorImg4);
            tabContent.Children.Add(indoorImg5);
            tabContent.Children.Add(indoorImg6);
            tabContent.Children.Add(indoorImg7);

        }

        /// <summary>
        /// Rebuilds the currently selected section each time the page becomes visible. Passing
        /// selectedButton as the sender keeps the same header highlighted. Any resource strings
        /// changed by a reload are then read again.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A null EventArgs is accepted because Handle_Clicked never reads it.
            Handle_Clicked(selectedButton, null);
        }

        /// <summary>
        /// Moves the highlight, then rebuilds content from the sender's StyleId. Reset comes before
        /// re-highlight, so tapping the already selected header first turns it black and then red
        /// again, leaving it selected. The sender must be a PaddedLabel, or the cast throws
        /// InvalidCastException.
        /// </summary>
        void Handle_Clicked(object sender, System.EventArgs e)
        {
            // Clears the previous header's highlight before replacing the reference. After the
            // reassignment, the old label could no longer be reached to reset.
            selectedButton.TextColor = Color.Black;
            selectedButton.FontAttributes = FontAttributes.None;

            selectedButton = (PaddedLabel)sender;
            selectedButton.TextColor = Color.Red;
            selectedButton.FontAttributes = FontAttributes.Bold;

            // StyleId is converted to a section number: 0 vision, 1 team, 2 balance, 3 outdoor, 4
            // indoor. A null StyleId converts to 0 and shows vision. A non-numeric value throws
            // FormatException. Any other number matches no case, so the header still moves but
            // tabContent keeps the previous section.
            switch (Convert.ToInt32(selectedButton.StyleId))
            {
                case 0:
                    showVision();
                    break;
                case 1:
                    showTeam();
                    break;
                case 2:
                    showBalance();
                    break;
                case 3:
                    showOutdoor();
                    break;
                case 4:
                    showIndoor();
                    break;

            }
        }
    }
}
