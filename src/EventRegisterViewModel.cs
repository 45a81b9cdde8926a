using System.Collections.ObjectModel;
using MelbeRen.Models;
using MelbeRen.ViewModels;

namespace MelbeRen
{
	/// <summary>
	/// The contacts to register for an event; each gets the next index, never reused.
	/// </summary>
	public class EventRegisterViewModel : BaseViewModel
	{
		int nextIndex;

		public EventRegisterViewModel()
		{
			ContactsList = new ObservableCollection<Contact>();
		}

		public ObservableCollection<Contact> ContactsList { get; set; }

		public void addNewContact(string name)
		{
			ContactsList.Add(new Contact { ContactIndex = (nextIndex++).ToString(), ContactName = name });
		}

		public void deleteContact(Contact contact)
		{
			ContactsList.Remove(contact);
		}
	}
}
