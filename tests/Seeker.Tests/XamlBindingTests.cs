using Seeker.Views.MainViewMode;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

namespace Seeker.Tests
{
    public class XamlBindingTests
    {
        /// <summary>
        /// WPF drops a binding to a missing property silently, so every static property path in
        /// the screens is read against the view model, and a two-way one needs a public setter.
        /// </summary>
        [Fact]
        public void StaticBindingPathsNameSettableProperties()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "src", "Views")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            var bindings = Directory.GetFiles(Path.Combine(dir, "src"), "*.xaml", SearchOption.AllDirectories)
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"(\w+)=""\{Binding Path=\(vm:MainViewMode\.(\w+)\)([^""]*)""").Cast<Match>())
                .ToList();
            Assert.True(bindings.Count > 40);
            foreach (Match binding in bindings)
            {
                PropertyInfo property = typeof(MainViewMode).GetProperty(binding.Groups[2].Value, BindingFlags.Public | BindingFlags.Static);
                Assert.True(property != null, binding.Value);
                bool twoWay = binding.Groups[3].Value.Contains("TwoWay") || binding.Groups[1].Value == "IsChecked";
                Assert.True(!twoWay || property.GetSetMethod() != null, binding.Value);
            }
        }
    }
}
