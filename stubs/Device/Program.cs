// The phone stand-in's start: no Xamarin.Forms phone platform runs here, so this console program
// does a phone's part (see Phone) and runs App until it is stopped (Ctrl-C or end of input).
// A user's touches come as lines on standard input, acting on the page shown on top. A view is
// named by its x:Name or by the number that show prints before it:
//   show                  the page's views, numbered    tab N          choose tab N (from 0)
//   type VIEW TEXT        type into an entry            select VIEW N  choose row N of a list, item N of a picker
//   click VIEW            press a button                refresh LIST   pull a list to refresh
//   tap VIEW              tap a view, cell, row or context action, or flip a switch
//   toolbar               press the News button         back           go back (App.GoBackForWebView at the end)
//   notification          tap the news notification     event KEY      tap an event's notification
//   answer yes|no         how the next alerts are answered
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace PhoneStandIn
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Phone.Start();
			Phone.Launch();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				try { Phone.Invoke(() => Do(line.Trim().Split(' ', 3))); }
				catch (Exception e) { Console.WriteLine("[phone] cannot: " + e.Message); }
			}
			Thread.Sleep(Timeout.Infinite);
		}

		static void Do(string[] words)
		{
			var page = Phone.Visible.Last();
			switch (words[0])
			{
				case "show": int number = 0; foreach (var shown in Views(page)) Console.WriteLine("  [" + number++ + "] " + shown.text); break;
				case "type": ((InputView)Find(page, words[1])).Text = words.Length > 2 ? words[2] : ""; break;
				case "click": Phone.Click((Button)Find(page, words[1])); break;
				case "tap":
					// As on a screen, a tap goes to the innermost view, cell or action that takes it.
					var touched = Find(page, words[1]);
					while (touched != null && !(touched is Cell || touched is MenuItem || (touched as View)?.GestureRecognizers.Count > 0))
						touched = touched.Parent;
					if (touched is SwitchCell switchCell) switchCell.On = !switchCell.On;
					else if (touched is Cell row && row.Parent is ListView rows) rows.NotifyRowTapped(((ITemplatedItemsView<Cell>)rows).TemplatedItems.GetGlobalIndexOfItem(row.BindingContext), row);
					else if (touched is Cell cell) Phone.Tap(cell);
					else if (touched is MenuItem item) Phone.Tap(item);
					else if (touched is View view) Phone.Tap(view);
					else Console.WriteLine("[phone] nothing there takes a tap");
					break;
				case "select":
					var named = Find(page, words[1]);
					if (named is Picker picker) { picker.SelectedIndex = int.Parse(words[2]); break; }
					var list = (ListView)named;
					list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<object>().ElementAt(int.Parse(words[2]));
					break;
				case "refresh": ((IListViewController)Find(page, words[1])).SendRefreshing(); break;
				case "tab": var tabs = Phone.Visible.OfType<TabbedPage>().Last(); tabs.CurrentPage = tabs.Children[int.Parse(words[1])]; break;
				case "toolbar": Phone.Tap(Phone.Visible.First().ToolbarItems[0]); break;
				case "back":
					if (page.Navigation.ModalStack.Count > 0) page.Navigation.PopModalAsync();
					else if (page.Navigation.NavigationStack.Count > 1) page.Navigation.PopAsync();
					else Phone.Print("GoBackForWebView: " + Phone.App.GoBackForWebView());
					break;
				case "notification": Phone.App.DisplayNews(); Device.BeginInvokeOnMainThread(Phone.Resume); break;
				case "event": Phone.App.EventButtonClicked(words[1]); break;
				case "answer": Phone.AlertAnswer = words[1] == "yes"; break;
				default: Console.WriteLine("[phone] commands: show, type, click, tap, select, refresh, tab, toolbar, back, notification, event, answer"); break;
			}
		}

		/// <summary>A view by its number in show's list, else by its x:Name.</summary>
		static Element Find(Page page, string name)
		{
			return name.All(char.IsDigit) ? Views(page).ElementAt(int.Parse(name)).view : page.FindByName<Element>(name);
		}

		/// <summary>What the page shows, as name: text, with the rows of its lists and tables.</summary>
		static IEnumerable<(Element view, string text)> Views(Element element)
		{
			string name = string.IsNullOrEmpty(element.StyleId) || element.StyleId.All(char.IsDigit) ? "" : element.StyleId + ": ";
			if (element is VisualElement visual && !visual.IsVisible)
				yield break;
			if (element is Label label && !string.IsNullOrEmpty(label.FormattedText?.ToString() ?? label.Text))
				yield return (element, name + (label.FormattedText?.ToString() ?? label.Text) + (label.TextColor == Color.Red && label.FontAttributes == FontAttributes.Bold ? " (red, bold)" : ""));
			if (element is Button button)
			{
				var colour = typeof(MelbeRen.MelbeRenColor).GetFields().FirstOrDefault(f => (Color)f.GetValue(null) == button.BackgroundColor);
				yield return (element, name + "[" + button.Text + "]" + (colour != null ? " " + colour.Name : "") + (button.IsEnabled ? "" : " (disabled)"));
			}
			if (element is InputView input) yield return (element, name + "<" + input.Text + ">");
			if (element is Picker picker) yield return (element, name + "<" + picker.SelectedItem + "> of " + string.Join(" | ", picker.Items.Select((item, i) => i + " " + item)));
			if (element is Image image && image.GestureRecognizers.Count > 0) yield return (element, name + "(image)");
			if (element is TextCell textCell) yield return (element, textCell.Text);
			if (element is SwitchCell switchCell) yield return (element, name + switchCell.Text + (switchCell.On ? " (on)" : " (off)"));
			var children = element is ListView list ? Rows(list) : element.LogicalChildren;
			if (element is TableView table) children = table.Root.SelectMany(section => section);
			if (element is ViewCell viewCell) children = new[] { viewCell.View };
			foreach (var child in children)
				foreach (var shown in Views(child))
					yield return element is ListView ? (shown.view, "- " + shown.text) : shown;
			if (element is Cell cell)
				foreach (var action in cell.ContextActions)
					yield return (action, "long press: " + action.Text);
		}

		static IEnumerable<Element> Rows(ListView list)
		{
			var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			for (int i = 0; i < items.Count; i++)
			{
				yield return items[i];
				if (list.IsGroupingEnabled)
					for (int j = 0; j < items.GetGroup(i).Count; j++)
						yield return items.GetGroup(i)[j];
			}
		}
	}
}
