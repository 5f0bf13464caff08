// Stand-in for the media library host's kernel, library items and the UI framework's types that
// the plug-ins import: only the members the plug-ins call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MediaBrowser.Library.Entities;
using MediaBrowser.Library.Providers;

namespace MediaBrowser.Library
{
    public class Kernel
    {
        public static Kernel Instance { get; set; }

        public Folder RootFolder { get; set; }

        /// <summary>The resx:// address of the markup shown as the screen saver; null for none.</summary>
        public string ScreenSaverUI { get; set; }

        public List<MetadataProviderFactory> MetadataProviderFactories { get; set; }

        public Kernel(Folder rootFolder)
        {
            RootFolder = rootFolder;
            // The host's own providers, in the order it runs them.
            MetadataProviderFactories = new List<MetadataProviderFactory>
            {
                new MetadataProviderFactory(typeof(FolderNameProvider)),
                new MetadataProviderFactory(typeof(MovieXmlProvider)),
                new MetadataProviderFactory(typeof(MovieDbProvider)),
                new MetadataProviderFactory(typeof(ImageFromFolderProvider)),
                new MetadataProviderFactory(typeof(MediaInfoProvider))
            };
        }
    }

    /// <summary>The UI's view of a library item.</summary>
    public class Item
    {
        readonly BaseItem baseItem;

        public Item(BaseItem baseItem)
        {
            this.baseItem = baseItem;
        }

        public bool HasBackdropImage
        {
            get { return baseItem.BackdropImagePaths != null && baseItem.BackdropImagePaths.Count > 0; }
        }

        public Microsoft.MediaCenter.UI.Image BackdropImage
        {
            get { return HasBackdropImage ? new Microsoft.MediaCenter.UI.Image(baseItem.BackdropImagePaths[0]) : null; }
        }
    }
}

namespace MediaBrowser.LibraryManagement
{
    public class ItemFactory
    {
        public static readonly ItemFactory Instance = new ItemFactory();

        public MediaBrowser.Library.Item Create(BaseItem baseItem)
        {
            return new MediaBrowser.Library.Item(baseItem);
        }
    }
}

namespace MediaBrowser.Library.Entities
{
    public class BaseItem
    {
        public string Name { get; set; }
        public string LongName { get; set; }
        public DateTime DateCreated { get; set; }
        public string Overview { get; set; }
        public string PrimaryImagePath { get; set; }
        public List<string> BackdropImagePaths { get; set; }
    }

    public class Folder : BaseItem
    {
        public List<BaseItem> Children = new List<BaseItem>();

        /// <summary>Every item below this folder, children of sub-folders included.</summary>
        public IEnumerable<BaseItem> RecursiveChildren
        {
            get
            {
                foreach (BaseItem child in Children)
                {
                    yield return child;
                    Folder folder = child as Folder;
                    if (folder != null)
                    {
                        foreach (BaseItem grandChild in folder.RecursiveChildren)
                            yield return grandChild;
                    }
                }
            }
        }
    }

    public class Movie : BaseItem
    {
        public string SortName { get; set; }
        public int? ProductionYear { get; set; }
        public int? RunningTime { get; set; }
        public string MpaaRating { get; set; }
        public float? ImdbRating { get; set; }
        public List<string> Genres { get; set; }
        public List<string> Directors { get; set; }
        public List<string> Writers { get; set; }
        public List<Actor> Actors { get; set; }
    }

    public class Actor
    {
        public string Name { get; set; }
        public string Role { get; set; }
    }
}

namespace Microsoft.MediaCenter.UI
{
    /// <summary>A bindable object: bound UI listens to PropertyChanged.</summary>
    public class ModelItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string property)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(property));
        }
    }

    public class Image
    {
        public Image(string source)
        {
            Source = source;
        }

        public string Source { get; private set; }
    }
}
