/*
 * Keeps a tabbed page's title in step with the selected tab by mapping the child position to
 * TabIndex, and records that index. Its reload method hands the localized labels of all five tabs
 * to a platform ILocalize service and sets the title to the settings label.
 */
using System;
using ExtensionsCore;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using MelbeRen.Globalization;

namespace MelbeRen
{
	public partial class TabsPage : CustomTabbedPage 
	{
		public enum TabIndex
		{ 
			TabIndexEvents = 0,
			TabIndexResources = 1,
			TabIndexInfo = 2,
			TabIndexGallery = 3,
			TabIndexSettings = 4
		}

		public TabIndex selectedTabIndex { get; private set; }

		public TabsPage() : base()
		{
			this.InitializeComponent ();

			Title = AppResources.EventsTabLabel;

			this.CurrentPageChanged += (sender, args) => {
				int selectedIndex = Children.IndexOf (this.CurrentPage);

				// Positions 0–3 get their own labels; any other position, including 4, falls to
				// the default and shows the settings label.
				switch (selectedTabIndex = ((TabIndex)selectedIndex)) {
					case TabIndex.TabIndexEvents:
						Title = AppResources.EventsTabLabel;
						break;

					case TabIndex.TabIndexResources:
						Title = AppResources.ResourcesTabLabel;
						break;

					case TabIndex.TabIndexInfo:
						Title = AppResources.InfoTabLabel;
						break;

					case TabIndex.TabIndexGallery:
						Title = AppResources.GalleryTabLabel;
						break;

					default:
						Title = AppResources.SettingsTabLabel;
						break;
				}
			};
		}

		public void reload(){
			Title = AppResources.SettingsTabLabel;
			var list = new System.Collections.Generic.List<string> ();
			// Labels are added in TabIndex order, from events to settings.
			list.Add (AppResources.EventsTabLabel);
			list.Add (AppResources.ResourcesTabLabel);
			list.Add (AppResources.InfoTabLabel);
			list.Add (AppResources.GalleryTabLabel);
			list.Add (AppResources.SettingsTabLabel);
			DependencyService.Get<ILocalize> ().SetTabText (list);
		}

	}
}
