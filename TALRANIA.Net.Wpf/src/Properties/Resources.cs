using System.IO;

namespace TALRANIA.Net.Wpf.Properties
{
    /// <summary>
    /// Files embedded in the assembly (see the EmbeddedResource items in the project file).
    /// </summary>
    internal static class Resources
    {
        // match.wav is a silent WAV and Hei5.exe.WebView2.zip.gz a gzip'd empty zip.
        // runtimes.zip.gz holds the WebView2 loaders (see README).

        private static Stream Open(string name) =>
            typeof(Resources).Assembly.GetManifestResourceStream("TALRANIA.Net.Wpf.Resources." + name);

        private static byte[] ReadAll(string name)
        {
            using (Stream stream = Open(name))
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// The sound played on a match. Each call returns a new stream, positioned at the start.
        /// </summary>
        public static UnmanagedMemoryStream match => (UnmanagedMemoryStream)Open("match.wav");

        /// <summary>
        /// A gzip'd zip of the WebView2 user-data folder; Login.xaml.cs unpacks it through
        /// App.ExtractFile.
        /// </summary>
        public static byte[] Hei5_exe_WebView2_zip => ReadAll("Hei5.exe.WebView2.zip.gz");

        /// <summary>
        /// A gzip'd zip of the runtimes folder (runtimes/win-*/native/WebView2Loader.dll of the
        /// Microsoft.Web.WebView2 package); Login.xaml.cs unpacks it through App.ExtractFile.
        /// </summary>
        public static byte[] runtimes_zip => ReadAll("runtimes.zip.gz");
    }
}
