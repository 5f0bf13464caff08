// Stand-in for the media library host: builds the library from a media folder, loads the plug-ins,
// resolves the screen saver's address and runs the metadata refresh. Markup is not rendered.
//   mono Host.exe MEDIA_FOLDER PLUGIN.dll...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using MediaBrowser.Library;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Logging;
using MediaBrowser.Library.Plugins;
using MediaBrowser.Library.Providers;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] arguments)
        {
            if (arguments.Length == 0)
            {
                Console.WriteLine("Usage: Host.exe MEDIA_FOLDER PLUGIN.dll...");
                return;
            }

            Kernel.Instance = new Kernel(BuildLibrary(arguments[0]));
            LoadPlugins(arguments.Skip(1));
            Console.WriteLine(ResolveScreenSaver(Kernel.Instance.ScreenSaverUI));
            RefreshMetadata(Kernel.Instance);
            PrintLibrary(Kernel.Instance.RootFolder);
        }

        /// <summary>A movie for each sub-folder: its name, creation time and backdrop* images.</summary>
        public static Folder BuildLibrary(string mediaFolder)
        {
            Folder root = new Folder { Name = Path.GetFileName(mediaFolder), LongName = mediaFolder };
            foreach (DirectoryInfo directory in new DirectoryInfo(mediaFolder).GetDirectories().OrderBy(d => d.Name))
            {
                root.Children.Add(new Movie
                {
                    Name = directory.Name,
                    LongName = directory.Name,
                    DateCreated = directory.CreationTime,
                    BackdropImagePaths = directory.GetFiles("backdrop*")
                        .Where(f => new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(f.Extension.ToLowerInvariant()))
                        .Select(f => f.FullName).OrderBy(f => f).ToList()
                });
            }
            return root;
        }

        /// <summary>
        /// Loads each plug-in assembly, lists each plug-in in it and calls its Init, those that ask
        /// for the kernel's beginning first.
        /// </summary>
        public static List<BasePlugin> LoadPlugins(IEnumerable<string> paths)
        {
            List<BasePlugin> plugins = new List<BasePlugin>();
            foreach (string path in paths)
            {
                Assembly assembly = Assembly.LoadFrom(path);
                foreach (Type type in assembly.GetTypes().Where(t => typeof(BasePlugin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    BasePlugin plugin = (BasePlugin)Activator.CreateInstance(type, true);
                    Console.WriteLine("Plug-in: " + plugin.Name + " " + plugin.Version);
                    Console.WriteLine("  " + plugin.Description);
                    Console.WriteLine("  class " + plugin.PluginClass + ", global install " + plugin.InstallGlobally
                        + ", requires " + plugin.RequiredMBVersion + ", tested " + plugin.TestedMBVersion);
                    Console.WriteLine("  upgrade info: " + plugin.UpgradeInfo);
                    plugins.Add(plugin);
                }
            }

            foreach (BasePlugin plugin in plugins.OrderBy(p => p.InitDirective == MBLoadContext.InitKernalBegin ? 0 : 1))
            {
                try
                {
                    plugin.Init(Kernel.Instance);
                }
                catch (Exception e)
                {
                    Logger.ReportException("Error initializing plug-in " + plugin.Name, e);
                }
            }
            return plugins;
        }

        /// <summary>
        /// Resolves resx://ASSEMBLY/RESOURCE-SET/KEY#UI through the loaded assembly's resources and
        /// tells whether the markup holds that UI.
        /// </summary>
        public static string ResolveScreenSaver(string address)
        {
            if (address == null)
                return "Screen saver: none set.";

            string[] parts = address.Substring("resx://".Length).Split('#');
            string[] location = parts[0].Split('/');
            string ui = parts[1];
            try
            {
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == location[0]);
                byte[] markup = (byte[])new ResourceManager(location[1], assembly).GetObject(location[2]);
                XmlDocument document = new XmlDocument();
                document.LoadXml(Encoding.UTF8.GetString(markup));
                foreach (XmlElement element in document.GetElementsByTagName("UI"))
                {
                    if (element.GetAttribute("Name") == ui)
                        return "Screen saver: UI " + ui + " resolves in " + location[0] + ".";
                }
                return "Screen saver: the markup at " + address + " holds no UI " + ui + ".";
            }
            catch (Exception e)
            {
                return "Screen saver: " + address + " is not there (" + e.GetType().Name + ").";
            }
        }

        /// <summary>Runs each provider that supports the movie, in list order, when it needs a refresh.</summary>
        public static void RefreshMetadata(Kernel kernel)
        {
            foreach (Movie movie in kernel.RootFolder.RecursiveChildren.OfType<Movie>())
            {
                foreach (MetadataProviderFactory factory in kernel.MetadataProviderFactories.Where(f => f.Supports(movie)))
                {
                    try
                    {
                        BaseMetadataProvider provider = factory.Construct();
                        provider.Item = movie;
                        if (provider.NeedsRefresh())
                            provider.Fetch();
                    }
                    catch (Exception e)
                    {
                        Logger.ReportException("Error refreshing " + movie.Name + " with " + factory.Type, e);
                    }
                }
            }
        }

        public static void PrintLibrary(Folder root)
        {
            foreach (Movie movie in root.RecursiveChildren.OfType<Movie>())
            {
                Console.WriteLine();
                Console.WriteLine("Movie: " + movie.Name);
                Console.WriteLine("  sort name: " + movie.SortName);
                Console.WriteLine("  year: " + movie.ProductionYear + ", running time: " + movie.RunningTime
                    + ", MPAA: " + movie.MpaaRating + ", IMDb rating: " + movie.ImdbRating);
                Console.WriteLine("  genres: " + Join(movie.Genres));
                Console.WriteLine("  directors: " + Join(movie.Directors));
                Console.WriteLine("  writers: " + Join(movie.Writers));
                Console.WriteLine("  actors: " + Join(movie.Actors == null ? null : movie.Actors.Select(a => a.Name + " (" + a.Role + ")")));
                Console.WriteLine("  overview: " + movie.Overview);
                Console.WriteLine("  primary image: " + movie.PrimaryImagePath);
                Console.WriteLine("  backdrops: " + Join(movie.BackdropImagePaths));
            }
        }

        static string Join(IEnumerable<string> values)
        {
            return values == null ? "" : string.Join(", ", values);
        }
    }
}
