using System.IO;
using Xunit;

namespace ObraRel.Tests
{
    public class MESManagerTests
    {
        [Fact]
        public void AssignedPairIsFoundUnderTheSourcesHashName()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mesmanager-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string source = Path.Combine(dir, "stream.ac3");
            File.WriteAllBytes(source, new byte[] { 0x0B, 0x77, 1, 2, 3 });
            File.WriteAllText(Path.Combine(dir, "a.mpm"), "mom");
            File.WriteAllText(Path.Combine(dir, "a.mes"), "mes");
            MESManager.MESManager.TempDir = Path.Combine(dir, "cache");

            MESManager.MESManager.AssignMOM(Path.Combine(dir, "a.mpm"), Path.Combine(dir, "a.mes"), source);

            string mom = MESManager.MESManager.GetMOMFileName(source);
            string mes = MESManager.MESManager.GetMESFileName(source);
            Assert.NotNull(mom);
            Assert.Equal("mom", File.ReadAllText(mom));
            Assert.Equal("mes", File.ReadAllText(mes));
            File.WriteAllBytes(source, new byte[] { 0x0B, 0x77, 1, 2, 4 });
            Assert.Null(MESManager.MESManager.GetMOMFileName(source));
        }
    }
}
