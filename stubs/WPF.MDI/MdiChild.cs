// Stand-in for the WPF.MDI library (not served by any package registry): only the members the
// TALRANIA client calls, written for it. Not the library itself.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace WPF.MDI
{
    /// <summary>
    /// A window inside an MdiContainer: a title bar with Title and a close button, over Content,
    /// placed at Position. Dragging the title bar moves it (Position); dragging its right or
    /// bottom edge or the grip in its bottom-right corner resizes it (Width, Height).
    /// </summary>
    public class MdiChild : ContentControl
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(MdiChild), new PropertyMetadata(""));

        private const string CloseButtonName = "PART_Close";
        private const string MoveThumbName = "PART_Move";
        private const string RightThumbName = "PART_Right";
        private const string BottomThumbName = "PART_Bottom";
        private const string GripThumbName = "PART_Grip";
        private const double MinSize = 60;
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
            title.SetValue(IsHitTestVisibleProperty, false);
            // The title sits over a thumb that fills the bar, so a drag anywhere on it but the
            // close button moves the child.
            var titleArea = new FrameworkElementFactory(typeof(Grid));
            titleArea.AppendChild(EdgeThumb(MoveThumbName, Cursors.SizeAll, HorizontalAlignment.Stretch, VerticalAlignment.Stretch, double.NaN, double.NaN, Brushes.Transparent));
            titleArea.AppendChild(title);
            var bar = new FrameworkElementFactory(typeof(DockPanel));
            bar.SetValue(Panel.BackgroundProperty, Brushes.DimGray);
            bar.SetValue(DockPanel.DockProperty, Dock.Top);
            bar.AppendChild(close);
            bar.AppendChild(titleArea);

            var frame = new FrameworkElementFactory(typeof(DockPanel));
            frame.AppendChild(bar);
            frame.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            // The edges and the grip lie over the content's border, above it in z-order.
            var layers = new FrameworkElementFactory(typeof(Grid));
            layers.AppendChild(frame);
            layers.AppendChild(EdgeThumb(RightThumbName, Cursors.SizeWE, HorizontalAlignment.Right, VerticalAlignment.Stretch, 4, double.NaN, Brushes.Transparent));
            layers.AppendChild(EdgeThumb(BottomThumbName, Cursors.SizeNS, HorizontalAlignment.Stretch, VerticalAlignment.Bottom, double.NaN, 4, Brushes.Transparent));
            layers.AppendChild(EdgeThumb(GripThumbName, Cursors.SizeNWSE, HorizontalAlignment.Right, VerticalAlignment.Bottom, 10, 10, Brushes.DimGray));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, Brushes.DimGray);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetValue(Border.BackgroundProperty, Brushes.Black);
            border.AppendChild(layers);
            Template = new ControlTemplate(typeof(MdiChild)) { VisualTree = border };

            // Only this child's own thumbs move or resize it; thumbs of the content (scroll bars)
            // bubble their drags past it.
            AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta));

            // Only the title bar's own button closes the child; buttons of the content bubble
            // their clicks past it.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if ((e.OriginalSource as FrameworkElement)?.Name == CloseButtonName)
                    Close();
            }));
        }

        private static FrameworkElementFactory EdgeThumb(string name, Cursor cursor, HorizontalAlignment horizontal, VerticalAlignment vertical, double width, double height, Brush fill)
        {
            var look = new FrameworkElementFactory(typeof(Border));
            look.SetValue(Border.BackgroundProperty, fill);
            var thumb = new FrameworkElementFactory(typeof(Thumb), name);
            thumb.SetValue(System.Windows.Controls.Control.TemplateProperty, new ControlTemplate(typeof(Thumb)) { VisualTree = look });
            thumb.SetValue(CursorProperty, cursor);
            thumb.SetValue(HorizontalAlignmentProperty, horizontal);
            thumb.SetValue(VerticalAlignmentProperty, vertical);
            thumb.SetValue(WidthProperty, width);
            thumb.SetValue(HeightProperty, height);
            return thumb;
        }

        /// <summary>Moves the child by the title bar's drag, or resizes it by an edge's or the grip's.</summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = e.OriginalSource as FrameworkElement;
            string name = thumb?.TemplatedParent == this ? thumb.Name : null;
            if (name == MoveThumbName)
                Position = new Point(System.Math.Max(0, Position.X + e.HorizontalChange), System.Math.Max(0, Position.Y + e.VerticalChange));
            else if (name == RightThumbName || name == GripThumbName || name == BottomThumbName)
            {
                if (name != BottomThumbName)
                    Width = System.Math.Max(MinSize, ActualWidth + e.HorizontalChange);
                if (name != RightThumbName)
                    Height = System.Math.Max(MinSize, ActualHeight + e.VerticalChange);
            }
            else
                return;
            e.Handled = true;
            Container?.FitCanvas();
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
