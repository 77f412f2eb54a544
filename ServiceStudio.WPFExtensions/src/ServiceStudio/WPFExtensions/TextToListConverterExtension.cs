/*
 * A XAML markup extension whose shared converter turns a newline-separated string into a
 * FlowDocument holding a list with one item per line.
 */
namespace ServiceStudio.WPFExtensions
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Markup;
	using System.Windows.Media;
	using System.Windows;
	using System.Windows.Documents;


	public sealed class TextToListConverterExtension : MarkupExtension
	{
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return TextToListConverter.Instance;
		}

		private sealed class TextToListConverter : IValueConverter
		{
			public static readonly TextToListConverter Instance = new TextToListConverter();

			public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
			{
				// Null gives null; any other value must be a string, because it is cast directly.
				if (value == null)
				{
					return null;
				}

				var flowDoc = new FlowDocument
				{
					FontSize = 12,
					FontFamily = new FontFamily("Trebuchet MS"),
					PagePadding = new Thickness(14, 0, 0, 0),
				};

				var list = new List 
				{ 
					Margin = new Thickness(0), 
					OverridesDefaultStyle = true, 
					TextAlignment = TextAlignment.Left
				};
				flowDoc.Blocks.Add(list);
				// Splitting on '\n' keeps empty pieces, so "a\n" yields two items, the second one
				// empty.
				foreach (string text in ((string)value).Split('\n'))
				{
					list.ListItems.Add(new ListItem(new Paragraph(new Run(text))));
				}
				return flowDoc;
			}

			public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
			{
				throw new System.InvalidOperationException();
			}
		}
	}
}
