/*
 * Entry subclass that, whenever a FontSize change is reported, forces the size to 10 on phones or
 * 14 on tablets. Other idioms keep whatever size was set.
 */
using System;
using Xamarin.Forms;

namespace MelbeRen
{
    public class CustomEntry : Entry
    {
        public CustomEntry()
        {
        }


        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Custom circumstances
            if (string.Equals(propertyName,"FontSize"))
            {
                // The value set here always wins over one set in XAML or code, because each
                // assignment is rewritten right after the change.
                if (Device.Idiom == TargetIdiom.Phone)
                {
                    FontSize = 10;
                }
                else if (Device.Idiom == TargetIdiom.Tablet)
                {
                    FontSize = 14;
                }    
            }   
        }
    }
}
