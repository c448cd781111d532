/*
 * Identifies coder settings passed, paired with values, to ISetCoderProperties; DefaultProp is 0
 * and the rest count up.
 */
namespace SevenZip
{
  public enum CoderPropID
  {
    DefaultProp = 0,
    DictionarySize,
    UsedMemorySize,
    Order,
    BlockSize,
    PosStateBits,
    LitContextBits,
    LitPosBits,
    NumFastBytes,
    MatchFinder,
    MatchFinderCycles,
    NumPasses,
    Algorithm,
    NumThreads,
    EndMarker
  }
}
