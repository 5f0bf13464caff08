using System.Diagnostics;
using Xunit;

namespace Tests
{
    public class GacInstallTests
    {
        static readonly string ScreenSaver = typeof(BDScreenSaver.Plugin).Assembly.Location;

        [Fact]
        public void InstallsThenRemovesAnAssemblyInTheGac()
        {
            try
            {
                GacInstall.Program.Main(new[] { "/i", ScreenSaver });
                Assert.Contains("BDScreenSaver, Version=1.0.0.0", GacList());

                GacInstall.Program.Main(new[] { "/u", ScreenSaver });
                Assert.DoesNotContain("BDScreenSaver, Version=", GacList());
            }
            finally
            {
                GacInstall.Program.Main(new[] { "/u", ScreenSaver });
            }
        }

        [Fact]
        public void NoArgumentsDoNothing()
        {
            GacInstall.Program.Main(new string[0]);
            Assert.DoesNotContain("BDScreenSaver, Version=", GacList());
        }

        static string GacList()
        {
            ProcessStartInfo start = new ProcessStartInfo("gacutil", "-l BDScreenSaver") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process gacutil = Process.Start(start))
            {
                string output = gacutil.StandardOutput.ReadToEnd();
                gacutil.WaitForExit();
                return output;
            }
        }
    }
}
