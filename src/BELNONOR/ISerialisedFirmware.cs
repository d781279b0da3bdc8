/*
 * Receives named serialised firmware bytes and, separately, music data bytes.
 */
namespace BELNONOR
{
    public interface ISerialisedFirmware
    {
        void SerialisedFirmware(string name, byte[] data);
        void MusicData(byte[] data);
    }
}
