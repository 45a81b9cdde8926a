using MelbeRen.Globalization;
using MelbeRen.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xamarin.Forms;

namespace MelbeRen
{
	public partial class EventRegisterPage : ContentPage
	{

        private Event eventObj;
        private EventRegisterViewModel eventRegisterViewModel;
        private MelbeRenInterface melberenInterface;

        public EventRegisterPage()
		{
			InitializeComponent ();
		}

        public EventRegisterPage(Event _eventObj)
        {
            InitializeComponent ();
            Title = AppResources.RegisterEvent;
            BindingContext = this;
            
            eventObj = _eventObj;

            //set registration button text
            eventRegisterButton.Text = eventObj.RegistrationStatus;

            melberenInterface = DependencyService.Get<MelbeRenInterface>();
            eventTitleLabel.Text = eventObj.event_title;
            eventDateLabel.Text = eventObj.event_date;

            //init list with self everytime
            eventRegisterViewModel = new EventRegisterViewModel();
            var user = App.userDB.GetItems().FirstOrDefault();
            
            //0th index always current user
            eventRegisterViewModel.addNewContact(user.first_name + " " + user.last_name);

            //using index key for id of contact on index will be accurate 100% on adding and deleting times
            contactsList.ItemsSource = eventRegisterViewModel.ContactsList;

            //handles the tap of add contact button, create a tap gesture and add the behavior to sensitive item
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += (sender, e) =>
            {
                AddContactClicked(sender, e);
            };
            addContactButton.GestureRecognizers.Add(tapGesture);

        }

        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry currentEntry = (Entry)sender;
            Element entryParentElement = currentEntry.Parent;

            // The row's label holds the contact's ContactIndex, which is how the edited entry maps
            // back to its contact.
            var entryLabel = entryParentElement.FindByName<Label>("label");

            Contact _contact = eventRegisterViewModel.ContactsList.Where(
                _contactItem => _contactItem.ContactIndex == entryLabel.Text).FirstOrDefault();

            // A row losing its contact (the list is reloaded) leaves the stored name unchanged;
            // an entry the user empties clears it.
            if (currentEntry.BindingContext != null)
            {
                _contact.ContactName = e.NewTextValue;
            }
        }


        /// <summary>
        /// The new row starts empty and is ignored at submission unless a name is typed into it.
        /// </summary>
        public void AddContactClicked(object sender, EventArgs args)
        {
            eventRegisterViewModel.addNewContact(string.Empty);
        }
        public void OnDelete(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            Contact _contact = eventRegisterViewModel.ContactsList.Where(
                _contactitem => _contactitem.ContactIndex == mi.CommandParameter.ToString()).FirstOrDefault();
            //remove contact
            eventRegisterViewModel.deleteContact(_contact);
            //reload listitems
            contactsList.ItemsSource = null;
            contactsList.ItemsSource = eventRegisterViewModel.ContactsList;
      
        }
        public void DeleteContactClicked(object sender, EventArgs args)
        {
            Button deleteButton = (Button)sender;
            Contact _contact = eventRegisterViewModel.ContactsList.Where(
               _contactitem => _contactitem.ContactIndex == deleteButton.CommandParameter.ToString()).FirstOrDefault();
            //remove contact
            eventRegisterViewModel.deleteContact(_contact);
            //reload listitems
            contactsList.ItemsSource = null;
            contactsList.ItemsSource = eventRegisterViewModel.ContactsList;
        }


        public async void RegisterClicked(object sender, EventArgs args)
        {
            //build list of contact names for registration
            string contactList=string.Empty;
            bool haveContacts = false;
            int count=0;
            // Non-empty names are joined with "#@%" between them and blank rows are skipped, so
            // "Ann", "", "Bo" becomes "Ann#@%Bo".
            foreach (Contact _contact in eventRegisterViewModel.ContactsList)
            {
                if (!string.IsNullOrEmpty(_contact.ContactName))
                {
                    haveContacts = true;
                    if (count == 0)
                        contactList = contactList + _contact.ContactName;
                    else
                        contactList = contactList + "#@%" + _contact.ContactName;
                    count++;
                }    
            }
            // If every name is blank, nothing is sent to the server.
            if (!haveContacts)
            {
                //no valid contact
                await DisplayAlert(AppResources.EventRegistrationError, AppResources.EventRegistrationErrorNoContacts, AppResources.OK);
                return;
            }
            string comment = comments.Text;
            string jsonResponseStr = string.Empty;

            try
            {
                jsonResponseStr = await melberenInterface.RegisterEvent(eventObj.event_key, contactList, comment);

                // The reply is expected as {"error": {"status": ..., "message": ...}}. Only status
                // "ok" counts as success; any other status shows the server's message, and a failed
                // call or an unexpected reply shows why.
                JObject jsonObject = JObject.Parse(jsonResponseStr);
                var jsonError = jsonObject["error"];

                var apiStatus = jsonError["status"];

                if (string.Equals(apiStatus.ToString(), "ok"))
                {
                    //display the message(with comment if entered)
                    await DisplayAlert(AppResources.EventRegistration, AppResources.EventRegisteredSuccess, AppResources.OK);

                    //promt the event confirm page to dismiss here
                    await Navigation.PopToRootAsync(true);

                    //refresh the event list here and set the event as registered
                    //event will have registered status flag, pass that and set it to registered/NOT OPEN
                    eventObj.is_registered = "Y";
                    eventObj.registration_open = "N";
                    MessagingCenter.Send(this, "reload", eventObj);
                }
                else
                {
                    var apiMessage = jsonError["message"];
                    await DisplayAlert(AppResources.EventRegistration, apiMessage.ToString(), AppResources.OK);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.EventRegistrationError, ex.Message, AppResources.OK);
            }

           
           
        }

    }
}
