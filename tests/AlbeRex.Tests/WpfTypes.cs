using System;
using System.IO;
using System.Reflection;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: Xunit.TestFramework("AlbeRex.Tests.WpfTypes", "AlbeRex.Tests")]

namespace AlbeRex.Tests
{
    /// <summary>
    /// Test helper, not a stand-in: under Mono, loads the WPF reference-assembly copies that the test build makes
    /// (folder wpf/ beside the tests) before any test runs, so that the program's models, which hold WPF types, load.
    /// The copies have empty or throwing bodies: code that really touches WPF still throws. On Windows the real WPF loads.
    /// </summary>
    public class WpfTypes : XunitTestFramework
    {
        public WpfTypes(IMessageSink messageSink) : base(messageSink)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wpf");
            if (Type.GetType("Mono.Runtime") == null || !Directory.Exists(folder)) return;
            foreach (string name in new[] { "WindowsBase", "System.Xaml", "PresentationCore", "PresentationFramework" })
                Assembly.LoadFrom(Path.Combine(folder, name + ".dll"));
        }
    }
}
