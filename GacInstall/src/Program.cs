using System;
using System.EnterpriseServices.Internal;

namespace GacInstall
{
    public class Program
    {
        public static void Main(string[] arguments)
        {
            try
            {
                string sAction = arguments[0];
                string sAssemblyName = arguments[1];

                Publish objGAC = new Publish();

                if ("/i" == sAction)
                {
                    objGAC.GacRemove(sAssemblyName);
                    objGAC.GacInstall(sAssemblyName);
                }
                if ("/u" == sAction)
                {
                    objGAC.GacRemove(sAssemblyName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
