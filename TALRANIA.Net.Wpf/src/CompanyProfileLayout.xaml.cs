using System.Windows;
using System.Windows.Controls;

namespace TALRANIA.Net.Wpf
{
    /// <summary>
    /// The company profile as a WS06 panel (WS06.OpenCompanyProfile). Its content is
    /// CompanyProfileNew's: a Window cannot be placed inside another element, so the window's
    /// Content is moved into this control. The window itself is never shown; it is kept because
    /// the content's event handlers and named elements are its members.
    /// </summary>
    public partial class CompanyProfileLayout : UserControl
    {
        private readonly CompanyProfileNew profile = new CompanyProfileNew();

        public CompanyProfileLayout()
        {
            InitializeComponent();
            object content = profile.Content;
            profile.Content = null;
            Content = content;
        }

        /// <summary>
        /// The stock whose profile is shown; CompanyProfileNew requests it when loaded.
        /// </summary>
        public string StockID
        {
            get { return profile.StockID; }
            set { profile.StockID = value; }
        }

        /// <summary>
        /// CompanyProfileNew fills its stock list and sends the first request in its own Loaded
        /// handler, which never runs for a window that is not shown, so the event is raised on it
        /// here.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            profile.RaiseEvent(new RoutedEventArgs(FrameworkElement.LoadedEvent, profile));
        }
    }
}
