using System;
using System.Text;
using NorroTo;
using Xunit;

namespace BELNONOR.Tests
{
    public class PropertiesPanelTests
    {
        static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));

        // The PinOut editor reads a stored pin list into its grid and writes it back as
        // "<footprint>,<pins>"; with no footprint the first part is empty.
        [Fact]
        public void PinOutEditorWritesBackThePinsItRead()
        {
            var pins = B64("A,in,B,out,C,??,");
            using (var editor = new PinoutEditor())
            {
                editor.Deserialise(pins);

                Assert.Equal("," + pins, editor.serialise());
            }
        }

        [Fact]
        public void PinOutEditorRejectsAValueThatIsNotBase64AndHoldsNoPins()
        {
            using (var editor = new PinoutEditor())
            {
                Assert.Throws<FormatException>(() => editor.Deserialise("A,in,B,out,"));

                Assert.Equal("", editor.serialise());
            }
        }
    }
}
