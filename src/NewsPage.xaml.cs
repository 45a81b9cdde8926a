/*
 * Shows news items newest first after pruning stale ones: each time the page appears, items last
 * updated more than seven days ago are deleted from the database, and the rest are sorted and
 * bound to the list. Closing pops the modal page.
 */
using MelbeRen.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MelbeRen
{
    public partial class NewsPage : ContentPage
    {
        private List<News> localNewsList;
        private IEnumerable<News> newsEnumerable;

        public NewsPage()
        {
            InitializeComponent();
		}
        public NewsPage(IEnumerable<News> newsEnumerableList)
        {
            InitializeComponent();
            newsEnumerable = newsEnumerableList;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
          
            localNewsList = new List<News>();
            foreach (News _news in newsEnumerable.ToList())
            {
                string date = _news.updated_on;
                DateTime parsedDate = DateTime.Now;
                // On a failed parse, TryParseExact sets parsedDate to DateTime.MinValue, so an
                // item with a malformed timestamp is deleted as well.
                DateTime.TryParseExact(date, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out parsedDate);
                if (parsedDate < DateTime.Now.AddDays(-7))
                {
                    //delete the news
                    App.Database.DeleteItem(_news.ID);
                }
                else
                {
                    //add to local collection so that list wont have issue
                    localNewsList.Add(_news);
                }
            }

            // Comparing c2 to c1 sorts descending, so the most recent update comes first and
            // unparseable timestamps, read as DateTime.MinValue, come last.
            localNewsList.Sort((c1, c2) => ParseDate(c2.updated_on).CompareTo(ParseDate(c1.updated_on)));
            newsList.ItemsSource = localNewsList;
            
	   }
	   private DateTime ParseDate(string date)
	    {
		    DateTime parsed;
		    DateTime.TryParseExact(date, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out parsed);
		    return parsed;
	    }
		
        public void OnClose(object sender, EventArgs args)
        {
            Navigation.PopModalAsync(true);
        }
    }
}
