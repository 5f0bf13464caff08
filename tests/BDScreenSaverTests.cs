using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using BDScreenSaver;
using MediaBrowser.Library;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Plugins;
using Xunit;

namespace Tests
{
    public class BDScreenSaverTests
    {
        [Fact]
        public void HostListsThePluginAndResolvesItsScreenSaver()
        {
            Kernel.Instance = new Kernel(new Folder());

            BasePlugin plugin = Host.Program.LoadPlugins(new[] { typeof(Plugin).Assembly.Location }).Single();

            Assert.Equal("BackDrops SS", plugin.Name);
            Assert.Equal("Backdrop Screen Saver for MediaBrowser", plugin.Description);
            Assert.Contains("Alpha Version 1.0.0.0", plugin.UpgradeInfo);
            Assert.Equal("ScreenSavers", plugin.PluginClass);
            Assert.True(plugin.InstallGlobally);
            Assert.Equal("2.5.0.0", plugin.RequiredMBVersion.ToString());
            Assert.Equal("Screen saver: UI BackdropSS resolves in BDScreenSaver.", Host.Program.ResolveScreenSaver(Kernel.Instance.ScreenSaverUI));
        }

        [Fact]
        public void RandomImageIsABackdropOfTheLibrary()
        {
            Folder root = new Folder();
            root.Children.Add(new Movie { Name = "A", BackdropImagePaths = new List<string> { "a.jpg" } });
            root.Children.Add(new Movie { Name = "B", BackdropImagePaths = new List<string>() });
            Folder sub = new Folder();
            sub.Children.Add(new Movie { Name = "C", BackdropImagePaths = new List<string> { "c.jpg" } });
            root.Children.Add(sub);
            Kernel.Instance = new Kernel(root);

            HashSet<string> seen = new HashSet<string>();
            for (int i = 0; i < 100; i++)
                seen.Add(SSItem.Instance.RandomImage.Source);

            Assert.Equal(new[] { "a.jpg", "c.jpg" }, seen.OrderBy(s => s));

            SSItem empty = new SSItem();
            empty.LoadItems(new Folder());
            Assert.Null(empty.RandomImage);
        }

        [Fact]
        public void TestOptionNotifiesOnAChangeOnly()
        {
            MyConfig config = new MyConfig();
            List<string> changed = new List<string>();
            config.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            config.BDScreenSaverTestOption = true;
            config.BDScreenSaverTestOption = true;

            Assert.Equal(new[] { "BDScreenSaverTestOption" }, changed);
        }

        [Fact]
        public void StringsFileIsWrittenKeptOrReplacedByVersion()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            try
            {
                MyStrings strings = MyStrings.FromFile(file);
                Assert.Equal("Options for the BDScreenSaver Plug-in.", strings.BDScreenSaverOptionsDesc);
                Assert.Equal("1.0000", ReadField(file, "Version"));
                Assert.Equal("Options for the BDScreenSaver Plug-in.", ReadField(file, "BDScreenSaverOptionsDesc"));

                WriteField(file, "BDScreenSaverOptionsDesc", "Changed");
                Assert.Equal("Changed", MyStrings.FromFile(file).BDScreenSaverOptionsDesc);
                Assert.Equal("Changed", ReadField(file, "BDScreenSaverOptionsDesc"));

                WriteField(file, "Version", "0.9000");
                Assert.Equal("Options for the BDScreenSaver Plug-in.", MyStrings.FromFile(file).BDScreenSaverOptionsDesc);
                Assert.Equal("1.0000", ReadField(file, "Version"));
                Assert.Equal("Options for the BDScreenSaver Plug-in.", ReadField(file, "BDScreenSaverOptionsDesc"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        static string ReadField(string file, string name)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            return document.DocumentElement[name].InnerText;
        }

        static void WriteField(string file, string name, string value)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            document.DocumentElement[name].InnerText = value;
            document.Save(file);
        }
    }
}
