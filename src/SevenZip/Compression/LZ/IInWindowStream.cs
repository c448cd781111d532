/*
 * Window over an input stream: set, init, byte reads by index, match lengths at a distance,
 * release.
 */
namespace SevenZip.Compression.LZ
{
  interface IInWindowStream
  {
    void SetStream(System.IO.Stream inStream);
    void Init();
    void ReleaseStream();
    byte GetIndexByte(int index);
    uint GetMatchLen(int index, uint distance, uint limit);
    uint GetNumAvailableBytes();
  };
}
