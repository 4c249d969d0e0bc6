// Stand-in for the PropertyTools.Wpf library, which is not served here: a plain property grid
// of text boxes and a dialog around it, with only the members that HexGenSizer calls.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PropertyTools.Wpf
{
    /// <summary>
    /// One row per public property of SelectedObject: its display name and a text box bound to
    /// it, which sets the property through WPF's type converters when the box loses focus.
    /// </summary>
    public class PropertyGrid : ScrollViewer
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            "SelectedObject", typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).UpdateRows()));

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        private void UpdateRows()
        {
            Grid rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            if (SelectedObject != null)
            {
                foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(SelectedObject))
                {
                    TextBlock name = new TextBlock { Text = property.DisplayName, Margin = new Thickness(4) };
                    TextBox value = new TextBox { Margin = new Thickness(4) };
                    value.SetBinding(TextBox.TextProperty, new Binding(property.Name)
                    {
                        Source = SelectedObject,
                        Mode = property.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
                    });
                    Grid.SetRow(name, rows.RowDefinitions.Count);
                    Grid.SetRow(value, rows.RowDefinitions.Count);
                    Grid.SetColumn(value, 1);
                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    rows.Children.Add(name);
                    rows.Children.Add(value);
                }
            }
            Content = rows;
        }
    }

    /// <summary>
    /// A property grid on the window's DataContext and an OK button that closes the window.
    /// </summary>
    public class PropertyDialog : Window
    {
        public PropertyDialog()
        {
            PropertyGrid grid = new PropertyGrid();
            grid.SetBinding(PropertyGrid.SelectedObjectProperty, new Binding());
            Button ok = new Button { Content = "OK", MinWidth = 60, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => DialogResult = true;
            DockPanel.SetDock(ok, Dock.Bottom);
            DockPanel panel = new DockPanel();
            panel.Children.Add(ok);
            panel.Children.Add(grid);
            Content = panel;
            Title = "Properties";
            Width = 400;
            Height = 200;
        }
    }
}
