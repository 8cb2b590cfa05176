using Microsoft.Win32;
using System.Reflection;
using Xunit;

namespace Tests
{
    public class UninstallSoldeRioServerTests
    {
        [Fact]
        public void UninstallWithNothingRunningCleansTheRegistry()
        {
            using (RegistryKey run = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run"))
                run.SetValue("QuaneTia", "QuaneTia.exe");
            Registry.LocalMachine.CreateSubKey(@"Software\Alritec\AlritecService").Close();

            Assembly.Load("UninstallSoldeRioServer").GetType("UninstallSoldeRioServer.Program").GetMethod("run", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            using (RegistryKey run = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run"))
                Assert.Null(run.GetValue("QuaneTia"));
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Alritec\AlritecService"));
        }
    }
}
