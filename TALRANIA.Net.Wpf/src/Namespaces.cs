// Namespaces that Login.xaml.cs and WS06.xaml.cs import. There is deliberately no
// TALRANIA.WPF.* namespace here: once TALRANIA.WPF exists, "WPF.MDI.MdiChild" written inside
// namespace TALRANIA.Net.Wpf binds to TALRANIA.WPF and WS06 no longer compiles.

namespace Intraday
{
    /// <summary>
    /// Login.xaml.cs imports the namespace Intraday and calls StartRequestPlain with two
    /// arguments (url, callback). The request class itself is TALRANIA.Net.Wpf.Intraday's, whose
    /// StartRequestPlain also takes the HTTP method; this overload sends a GET.
    /// </summary>
    internal class HttpWebRequestState<T> : global::TALRANIA.Net.Wpf.Intraday.HttpWebRequestState<T>
    {
        public void StartRequestPlain(string url, CallbackResult cb) => StartRequestPlain(url, cb, "GET");
    }
}

namespace TALRANIA.Net.Wpf.Models
{
    /// <summary>
    /// Server indexes as App.idxServer counts them (App.servers and App.ports). These are int
    /// constants, not an enum, because Login.xaml.cs compares them with the int App.idxServer.
    /// </summary>
    public class eServerTypes
    {
        public const int stServerLive = 0, stServerDrc = 1;
    }
}

namespace TALRANIA.Data
{
    /// <summary>
    /// The namespace exists because Login.xaml.cs imports it; nothing from it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Lordetec
{
    /// <summary>
    /// The namespace exists because WS06.xaml.cs imports it; nothing from it is used.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
