// Stand-in for the media library host's plug-in, provider, logging, settings and localisation
// types that the plug-ins import: only the members the plug-ins call.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Providers.Attributes;

namespace MediaBrowser.Library.Plugins
{
    /// <summary>When the host calls a plug-in's Init.</summary>
    public enum MBLoadContext
    {
        InitKernalEnd,
        InitKernalBegin
    }

    public abstract class BasePlugin
    {
        public abstract void Init(Kernel kernel);
        public abstract string Name { get; }
        public abstract string Description { get; }

        public virtual Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public virtual Version LatestVersion { get; set; }

        public virtual string UpgradeInfo
        {
            get { return null; }
        }

        public virtual bool InstallGlobally
        {
            get { return false; }
        }

        public virtual Version RequiredMBVersion
        {
            get { return typeof(BasePlugin).Assembly.GetName().Version; }
        }

        public virtual Version TestedMBVersion
        {
            get { return typeof(BasePlugin).Assembly.GetName().Version; }
        }

        public virtual string PluginClass
        {
            get { return "Other"; }
        }

        public virtual MBLoadContext InitDirective
        {
            get { return MBLoadContext.InitKernalEnd; }
        }
    }
}

namespace MediaBrowser.Library.Providers.Attributes
{
    /// <summary>The item type a metadata provider fills.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SupportedTypeAttribute : Attribute
    {
        public SupportedTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }
}

namespace MediaBrowser.Library.Providers
{
    public abstract class BaseMetadataProvider
    {
        public BaseItem Item { get; set; }
        public abstract bool NeedsRefresh();
        public abstract void Fetch();
    }

    public class MetadataProviderFactory
    {
        public MetadataProviderFactory(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
        public int Order { get; set; }
        public int Priority { get; set; }
        public bool Slow { get; set; }

        /// <summary>True when the provider's [SupportedType] names the item's type or one it derives from.</summary>
        public bool Supports(BaseItem item)
        {
            foreach (SupportedTypeAttribute supported in Type.GetCustomAttributes(typeof(SupportedTypeAttribute), true))
            {
                if (supported.Type.IsInstanceOfType(item))
                    return true;
            }
            return false;
        }

        public BaseMetadataProvider Construct()
        {
            return (BaseMetadataProvider)Activator.CreateInstance(Type, true);
        }
    }

    /// <summary>Plain stand-in for the host's own providers: none of them asks to fetch.</summary>
    [SupportedType(typeof(BaseItem))]
    public abstract class HostProvider : BaseMetadataProvider
    {
        public override bool NeedsRefresh() { return false; }
        public override void Fetch() { }
    }

    public class FolderNameProvider : HostProvider { }
    public class MovieXmlProvider : HostProvider { }
    /// <summary>The host's TMDB provider.</summary>
    public class MovieDbProvider : HostProvider { }
    public class ImageFromFolderProvider : HostProvider { }
    public class MediaInfoProvider : HostProvider { }
}

namespace MediaBrowser.Library.Logging
{
    public static class Logger
    {
        public static void ReportInfo(string message, params object[] items)
        {
            Console.WriteLine("Info: " + message + (items.Length > 0 ? " " + string.Join(" ", items) : ""));
        }

        public static void ReportWarning(string message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void ReportException(string message, Exception exception)
        {
            Console.WriteLine("Error: " + message + " " + exception);
        }
    }
}

namespace MediaBrowser.Library.Configuration
{
    public class Config
    {
        public static readonly Config Instance = new Config();

        /// <summary>Days before a provider refreshes an item's metadata again; -1 never.</summary>
        public int MetadataCheckForUpdateAge = 14;
    }
}

namespace MediaBrowser.Library.Persistance
{
    /// <summary>Marks a provider's field that the host keeps with the item.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PersistAttribute : Attribute
    {
    }

    /// <summary>Binds an object's public fields to an XML settings file.</summary>
    public static class XmlSettings<T>
    {
        /// <summary>
        /// Reads the public fields from the file when it exists, then writes the file back with
        /// every public field, so a missing file is made with the object's defaults.
        /// </summary>
        public static void Bind(T data, string file)
        {
            FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
            if (File.Exists(file))
            {
                XmlDocument read = new XmlDocument();
                read.Load(file);
                foreach (FieldInfo field in fields)
                {
                    XmlNode node = read.DocumentElement.SelectSingleNode(field.Name);
                    if (node != null)
                        field.SetValue(data, Convert.ChangeType(node.InnerText, field.FieldType, CultureInfo.InvariantCulture));
                }
            }

            XmlDocument written = new XmlDocument();
            XmlElement root = written.CreateElement(typeof(T).Name);
            written.AppendChild(root);
            foreach (FieldInfo field in fields)
            {
                XmlElement element = written.CreateElement(field.Name);
                element.InnerText = Convert.ToString(field.GetValue(data), CultureInfo.InvariantCulture);
                root.AppendChild(element);
            }
            written.Save(file);
        }
    }
}

namespace MediaBrowser.Library.Localization
{
    /// <summary>Base of a strings file; Version tells which set of strings the file holds.</summary>
    [Serializable]
    public class LocalizedStringData
    {
        public string Version;
    }
}

namespace MediaBrowser
{
    public static class XmlExtensions
    {
        /// <summary>The text of the first node that the XPath selects, element or attribute; else null.</summary>
        public static string SafeGetString(this XmlDocument document, string path)
        {
            XmlNode node = document.SelectSingleNode(path);
            return node == null ? null : node.InnerText;
        }

        public static int? SafeGetInt32(this XmlDocument document, string path)
        {
            int value;
            string text = document.SafeGetString(path);
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }
    }
}
