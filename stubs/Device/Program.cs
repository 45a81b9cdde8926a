// The phone stand-in's start: no Xamarin.Forms phone platform runs here, so this console program
// does a phone's part (see Phone) and runs App until it is stopped (Ctrl-C or end of input).
// A user's touches come as lines on standard input, acting on the page shown on top:
//   show                  the texts on the page        tab N          choose tab N (from 0)
//   type NAME TEXT        type into an entry           select LIST N  choose row N of a list
//   click NAME            press a button               toolbar        press the News button
//   tap NAME              tap a label, image or cell   back           go back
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
			Element named = words.Length > 1 ? page.FindByName<Element>(words[1]) : null;
			switch (words[0])
			{
				case "show": foreach (var text in Texts(page)) Console.WriteLine("  " + text); break;
				case "type": ((InputView)named).Text = words.Length > 2 ? words[2] : ""; break;
				case "click": Phone.Click((Button)named); break;
				case "tap":
					var view = (View)named;
					if (view.GestureRecognizers.Count > 0) Phone.Tap(view);
					else Phone.Tap(view.Parent as Cell ?? (Cell)view.Parent.Parent);
					break;
				case "select":
					var list = (ListView)named;
					list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<object>().ElementAt(int.Parse(words[2]));
					break;
				case "tab": var tabs = Phone.Visible.OfType<TabbedPage>().Last(); tabs.CurrentPage = tabs.Children[int.Parse(words[1])]; break;
				case "toolbar": Phone.Tap(Phone.Visible.First().ToolbarItems[0]); break;
				case "back": if (page.Navigation.ModalStack.Count > 0) page.Navigation.PopModalAsync(); else page.Navigation.PopAsync(); break;
				case "answer": Phone.AlertAnswer = words[1] == "yes"; break;
				default: Console.WriteLine("[phone] commands: show, type, click, tap, select, tab, toolbar, back, answer"); break;
			}
		}

		/// <summary>What the page shows, as name: text, with the rows of its lists and tables.</summary>
		static IEnumerable<string> Texts(Element element)
		{
			string name = string.IsNullOrEmpty(element.StyleId) || element.StyleId.All(char.IsDigit) ? "" : element.StyleId + ": ";
			if (element is VisualElement visual && !visual.IsVisible)
				yield break;
			if (element is Label label && !string.IsNullOrEmpty(label.Text)) yield return name + label.Text;
			if (element is Button button)
			{
				var colour = typeof(MelbeRen.MelbeRenColor).GetFields().FirstOrDefault(f => (Color)f.GetValue(null) == button.BackgroundColor);
				yield return name + "[" + button.Text + "]" + (colour != null ? " " + colour.Name : "") + (button.IsEnabled ? "" : " (disabled)");
			}
			if (element is InputView input) yield return name + "<" + input.Text + ">";
			if (element is TextCell textCell) yield return textCell.Text;
			if (element is SwitchCell switchCell) yield return name + switchCell.Text + (switchCell.On ? " (on)" : " (off)");
			var children = element is ListView list ? Rows(list) : element.LogicalChildren;
			if (element is TableView table) children = table.Root.SelectMany(section => section);
			if (element is ViewCell cell) children = new[] { cell.View };
			foreach (var child in children)
				foreach (var text in Texts(child))
					yield return element is ListView ? "- " + text : text;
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
