/*
 * Tests two non-public static size helpers of SolviVik.Control by loading that type by name and
 * invoking each method through reflection. One test checks the formatted size text, and the other
 * checks a byte total over a temporary directory tree.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

namespace SolviVik.Tests
{
    /// <summary>
    /// Control's size rules, reached by reflection in the compiled SolviVik.exe; they use no WPF type.
    /// </summary>
    public class ControlTests
    {
        static object Call(string Name, object Argument)
        {
            // Passing true makes a missing type throw, so the test fails instead of hitting a
            // null.
            Type Control = Type.GetType("SolviVik.Control, SolviVik", true);
            return Control.GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { Argument });
        }

        [Fact]
        public void SizeToStringTakesTheUnitOfEachStep()
        {
            // The invariant culture makes the expected strings use a dot as the decimal separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("0.53 GB", Call("SizeToString", 534387332L));
            Assert.Equal("6.75 MB", Call("SizeToString", 6745123L));
            // One byte past 100000000 is expected in the next unit, while exactly 100000000 stays
            // "100 MB".
            Assert.Equal("0.1 GB", Call("SizeToString", 100000001L));
            Assert.Equal("100 MB", Call("SizeToString", 100000000L));
            Assert.Equal("0.1 MB", Call("SizeToString", 100001L));
            Assert.Equal("100 kB", Call("SizeToString", 100000L));
            Assert.Equal("0.1 kB", Call("SizeToString", 101L));
            Assert.Equal("100", Call("SizeToString", 100L));
        }

        [Fact]
        public void DirectorySizeSumsEveryLevelAndGivesZeroForAMissingPath()
        {
            string Root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(Root, "a", "b"));
            Directory.CreateDirectory(Path.Combine(Root, "c"));
            File.WriteAllBytes(Path.Combine(Root, "top"), new byte[10]);
            File.WriteAllBytes(Path.Combine(Root, "a", "one"), new byte[200]);
            File.WriteAllBytes(Path.Combine(Root, "a", "b", "deep"), new byte[3000]);
            File.WriteAllBytes(Path.Combine(Root, "c", "side"), new byte[40000]);
            try
            {
                // 10 + 200 + 3000 + 40000 = 43210, and each file sets its own digit, so a skipped
                // level changes the total visibly.
                Assert.Equal(43210L, Call("DirectorySize", Root));
                Assert.Equal(0L, Call("DirectorySize", Path.Combine(Root, "missing")));
            }
            finally { Directory.Delete(Root, true); }
        }
    }
}
