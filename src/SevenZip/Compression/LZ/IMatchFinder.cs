/*
 * Adds buffer creation, filling an array with match distances, and skipping bytes to the window
 * stream.
 */
namespace SevenZip.Compression.LZ
{
  interface IMatchFinder : IInWindowStream
  {
    void Create(uint historySize, uint keepAddBufferBefore,
        uint matchMaxLen, uint keepAddBufferAfter);
    uint GetMatches(uint[] distances);
    void Skip(uint num);
  }
}
