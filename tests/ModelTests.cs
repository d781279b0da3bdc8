using System.IO;
using com.solvaria.openBELNONOR;
using Xunit;

// The drawing engine fills shared tables without a lock, as the program does on its one UI thread:
// the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BELNONOR.Tests
{
    public class ModelTests
    {
        // One group of the net map: a 24-bit count, then per pin a 24-bit component, 24-bit pin, name.
        static void Group(Stream s, params object[] pins)
        {
            int count = pins.Length / 3;
            s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)count);
            for (int i = 0; i < pins.Length; i += 3)
            {
                s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)(int)pins[i]);
                s.WriteByte(0); s.WriteByte(0); s.WriteByte((byte)(int)pins[i + 1]);
                byte[] name = System.Text.Encoding.UTF8.GetBytes((string)pins[i + 2]);
                s.WriteByte((byte)name.Length); s.Write(name, 0, name.Length);
            }
        }

        [Fact]
        public void ResolveJoinsThePinsOfAGroupIntoOneNet()
        {
            var map = new MemoryStream();
            Group(map, 1, 0, "A", 2, 3, "A");
            Group(map, 1, 1, "B", 3, 0, "B");
            var model = new OpenBELNONORModel(null, 4);

            model.Resolve(map.ToArray());

            Assert.Equal(model.getVoltageNode(1, 0), model.getVoltageNode(2, 3));
            Assert.Equal(model.getVoltageNode(1, 1), model.getVoltageNode(3, 0));
            Assert.NotEqual(model.getVoltageNode(1, 0), model.getVoltageNode(1, 1));
            Assert.Equal("?", model.getVoltageNode(3, 5));
        }
    }
}
