// Stand-in for the WPF.MDI library (not served by any package registry): only the members the
// TALRANIA client calls, written for it. Not the library itself.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WPF.MDI
{
    /// <summary>
    /// A window inside an MdiContainer: a title bar with Title and a close button, over Content,
    /// placed at Position.
    /// </summary>
    public class MdiChild : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(MdiChild), new PropertyMetadata(""));

        private const string CloseButtonName = "PART_Close";
        private Point _position;

        public MdiChild()
        {
            var close = new FrameworkElementFactory(typeof(Button), CloseButtonName);
            close.SetValue(ContentProperty, "x");
            close.SetValue(WidthProperty, 20.0);
            close.SetValue(DockPanel.DockProperty, Dock.Right);
            var title = new FrameworkElementFactory(typeof(TextBlock));
            title.SetValue(TextBlock.TextProperty, new TemplateBindingExtension(TitleProperty));
            title.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            title.SetValue(MarginProperty, new Thickness(4, 2, 4, 2));
            var bar = new FrameworkElementFactory(typeof(DockPanel));
            bar.SetValue(Panel.BackgroundProperty, Brushes.DimGray);
            bar.SetValue(DockPanel.DockProperty, Dock.Top);
            bar.AppendChild(close);
            bar.AppendChild(title);

            var frame = new FrameworkElementFactory(typeof(DockPanel));
            frame.AppendChild(bar);
            frame.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, Brushes.DimGray);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(Border.BackgroundProperty, Brushes.Black);
            border.AppendChild(frame);
            Template = new ControlTemplate(typeof(MdiChild)) { VisualTree = border };

            // Only the title bar's own button closes the child; buttons of the content bubble
            // their clicks past it.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if ((e.OriginalSource as FrameworkElement)?.Name == CloseButtonName)
                    Close();
            }));
        }

        internal MdiContainer Container { get; set; }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>The child's top-left corner inside its container.</summary>
        public Point Position
        {
            get { return _position; }
            set
            {
                _position = value;
                Canvas.SetLeft(this, value.X);
                Canvas.SetTop(this, value.Y);
            }
        }

        /// <summary>Takes the child out of its container.</summary>
        public void Close()
        {
            Container?.Children.Remove(this);
        }
    }
}
