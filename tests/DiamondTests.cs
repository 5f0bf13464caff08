using System.Drawing;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DiamondTests
    {
        [Fact]
        public void EveryResourceGivesItsPictureOrItsView()
        {
            int pictures = 0, views = 0;
            foreach (PropertyInfo property in typeof(Diamond.Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (property.PropertyType == typeof(Bitmap))
                {
                    Assert.IsType<Bitmap>(property.GetValue(null));
                    pictures++;
                }
                else if (property.PropertyType == typeof(byte[]))
                {
                    string markup = Encoding.UTF8.GetString((byte[])property.GetValue(null));
                    Assert.Contains("<UI Name=\"" + property.Name + "\"", markup);
                    views++;
                }
            }
            Assert.Equal(147, pictures);
            Assert.Equal(41, views);
        }
    }
}
