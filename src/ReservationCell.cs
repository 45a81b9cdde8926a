/*
 * Renders one row of reservation slots as equal-width buttons in a single-row grid inside a stack.
 * The row is rebuilt from the Slots bindable property each time the binding context changes, and
 * the Slots setter also rebuilds it on phones. Buttons subscribe to
 * ResourceViewModel.DidClickReservation, so the cell needs that view model, which only the
 * one-argument constructor supplies.
 */
using System;
using MelbeRen.Models;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MelbeRen
{
	public class ReservationCell: ViewCell
	{

		Grid grid;
		ResourceViewModel resourceViewModel;
		/// <summary>
		/// Never assigned in this class, so it stays 0; the phone path of the Slots setter uses it
		/// as each button's WidthRequest.
		/// </summary>
		int monthButtonWidth;
		/// <summary>
		/// Leaves resourceViewModel null, while every slot-building path subscribes to it, so slot
		/// rows need the constructor below.
		/// </summary>
		public ReservationCell(){
			grid = new Grid(){HorizontalOptions=LayoutOptions.FillAndExpand};
			StackLayout parentStack = new StackLayout ();

			parentStack.Children.Add (grid);

			this.View = parentStack;
		}

		/// <summary>
		/// Keeps the view model whose DidClickReservation handler the slot buttons subscribe to.
		/// </summary>
		public ReservationCell(ResourceViewModel rvm) {
			resourceViewModel = rvm;

			grid = new Grid (){ HorizontalOptions=LayoutOptions.FillAndExpand};
			StackLayout parentStack = new StackLayout ();

			parentStack.Children.Add (grid);

			this.View = parentStack;
		}

		//
		// Bindable Slot
		//

		public static readonly BindableProperty SlotsProperty = BindableProperty.Create("Slots", typeof(List<MelbeRenSlot>), typeof(ReservationCell), null, BindingMode.TwoWay, propertyChanged:HandlePropertyChanged);
		/// <summary>
		/// Empty, so a change to SlotsProperty redraws nothing by itself; the grid is built in
		/// OnBindingContextChanged and, on phones, in the Slots setter when it is called directly.
		/// </summary>
		static void HandlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
		}

		/// <summary>
		/// The row is built anew, so if the same cell is bound again, or its slots were set
		/// before, it holds each slot once.
		/// </summary>
		protected override void OnBindingContextChanged ()
		{
			base.OnBindingContextChanged ();
			grid.Children.Clear ();
			grid.ColumnDefinitions.Clear ();

			var slots = (List<MelbeRenSlot>)GetValue(SlotsProperty);
			var column = 0;
			// A null value leaves the grid empty, without even the no-information message.
			if (slots == null)
				return;
			if (slots.Count == 0) {
				//no slots just message
				grid.ColumnDefinitions.Add (new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Star) });
				Label noLabel = new Label ();
				noLabel.Text = "Information Not Available";
				noLabel.HorizontalTextAlignment = TextAlignment.Center;
				noLabel.VerticalTextAlignment = TextAlignment.Center;
				noLabel.HeightRequest = 30;
				grid.Children.Add (noLabel, 0, 0);
			}
			else
			{
				// Each slot gets its own star-width column, so with 4 slots every button takes a
				// quarter of the row; column advances together with i.
				for (int i = 0; i <slots.Count;i++){
				grid.ColumnDefinitions.Add (new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Star) });

				ReservationButton rButton = new ReservationButton ();
				rButton.Text = slots [i]. time;
				rButton.TextColor = Color.Black;
				rButton.HeightRequest = 40;
				rButton.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Button));
				rButton.StyleId = slots [i].time;
				rButton.BorderRadius = 0;
				rButton.BackgroundColor = Color.White;
				// The slot rides on the button so that whoever gets the button from
				// DidClickReservation can tell which slot was tapped.
				rButton.slot = slots [i];
				rButton.Margin = 2;


				// Subscribed before the status check: unavailable and booked slots unsubscribe
				// below, while dummy slots stay subscribed but are disabled.
				rButton.Clicked += resourceViewModel.DidClickReservation;

				//Status: 0 = Available 1 = Not Available 2= Booked

				if (rButton.slot.isDummy) {
					// Dummy slots pad short rows to the full column count in loadReservations;
					// here they are blank, transparent and untappable.
					rButton.BackgroundColor = Color.Transparent;
					rButton.IsEnabled = false;
					rButton.Text = string.Empty;
				} else {
				// An available slot is coloured by its type: 0 gives green and any other type
				// gives blue.
				if (rButton.slot.status == 0) {
					//is available
					if (rButton.slot.type == 0)
						rButton.BackgroundColor = MelbeRenColor.Green;
					else
						rButton.BackgroundColor = MelbeRenColor.Blue;
					rButton.IsEnabled = true;
				} else {
					//booked or not available
					if ( rButton.slot.status == 1 )
						rButton.BackgroundColor = MelbeRenColor.LightGrey;
					else if (rButton.slot.status == 2)
						rButton.BackgroundColor = MelbeRenColor.Yellow;

					// Status 1 turns light grey and status 2 yellow, while any other non-zero
					// status stays white. All of these lose the click handler but remain enabled,
					// so tapping them does nothing.
					rButton.Clicked -= resourceViewModel.DidClickReservation;
				}
			}
				// Dummy and real buttons alike take the next column, so slots appear left to right
				// in list order.
				grid.Children.Add (rButton, column++, 0);
				}
			}
		}

		public List<MelbeRenSlot> Slots {
			get { return  (List<MelbeRenSlot>)GetValue(SlotsProperty); }
			// Stores the value and, on phones only, rebuilds the row as plain white buttons with
			// no status colours, dummy handling or empty message; on phones the value must be
			// non-null because its Count is read.
			set {   
				SetValue(SlotsProperty, value);

				var slots = value;
				var column = 0;

				// Only phones build buttons here, each carrying its slot as the tap handler expects.
				if (Device.Idiom == TargetIdiom.Phone) {
					grid.Children.Clear ();
					grid.ColumnDefinitions.Clear ();

					for (int i = 0; i <slots.Count;i++){
						grid.ColumnDefinitions.Add (new ColumnDefinition () { Width = new GridLength (1, GridUnitType.Star) });
						ReservationButton button = new ReservationButton();
						button.slot = slots [i];
						button.Text = slots [i]. time;
						button.TextColor = Color.Black;
						// Because monthButtonWidth is 0, this requests a width of 0.
						button.WidthRequest = monthButtonWidth;
						button.HeightRequest = 40;
						button.FontSize = Device.GetNamedSize (NamedSize.Small, typeof(Button));
						button.StyleId = slots [i].time;
						button.BorderRadius = 0;
						button.BackgroundColor = Color.White;

						// Every button here subscribes whatever its status, and none is disabled.
						button.Clicked += resourceViewModel.DidClickReservation;

						grid.Children.Add (button, column++, 0);
					}
				} else {
				
				}
			}
		}
			


		/// <summary>
		/// Empty; slot buttons are wired to ResourceViewModel.DidClickReservation instead.
		/// </summary>
		public void SlotClicked(object sender, EventArgs args) {
		}

	}
}
