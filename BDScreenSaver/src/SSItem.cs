/*
 * Supplies random backdrop images for the screen saver. A lazily created singleton walks every
 * recursive child of the kernel's root folder once, wraps each one in an Item and keeps only those
 * that report a backdrop. Each read of RandomImage then picks one of the kept items at random. The
 * list is built only on the first access to Instance and is not rebuilt afterward.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.MediaCenter.UI;
using MediaBrowser.Library;
using MediaBrowser.Library.Entities;
using MediaBrowser.LibraryManagement;
using MediaBrowser.Library.Logging;

namespace BDScreenSaver
{
    public class SSItem
    {
        private static SSItem instance;

        
        private List<Item> AllItems { get; set; }

        Random rand = new Random((int)System.DateTime.Now.Ticks);

        public SSItem()
        {
        }

        static void init()
        {
            instance = new SSItem();
            instance.LoadItems(Kernel.Instance.RootFolder);
            
        }

        public static SSItem Instance
        {
            get
            {
                if (instance == null)
                {
                    init();
                }
                return instance;
            }
        }

        public void LoadItems(Folder root)
        {
            AllItems = new List<Item>();
            Item item;


            foreach (BaseItem baseItem in root.RecursiveChildren)
            {
                item = ItemFactory.Instance.Create(baseItem);
                if (item.HasBackdropImage)
                {
                    Image img = item.BackdropImage;
                    AllItems.Add(item);
                }
            }
            Logger.ReportInfo("BDScreenSaver Loaded " + AllItems.Count + " items.");
        }

        public Image RandomImage {
            get
            {
                int n = rand.Next(AllItems.Count); // Index from 0 to AllItems.Count - 1
                
                // Random.Next(0) returns 0, so with an empty list n is 0, this check fails and
                // null is returned instead of indexing past the end.
                if (n < AllItems.Count)
                {
                    return AllItems[n].BackdropImage;
                }
                else return null;

            }
        }
    }
}
