/*
 * Holds a single boolean option as an observable model item, raising a property-changed
 * notification only when a set actually changes the stored value.
 */
using MediaBrowser.LibraryManagement;
using Microsoft.MediaCenter.UI;

namespace BDScreenSaver
{
    public class MyConfig : ModelItem
    {
        bool testOption;

        public MyConfig()
        {
        }

        public bool BDScreenSaverTestOption
        {
            get { return testOption; }
            set
            {
                if (testOption != value)
                {
                    testOption = value;
                    FirePropertyChanged("BDScreenSaverTestOption");
                }
            }
        }
    }
}
