using System;
using System.IO;

namespace SevenZip
{
	/// <summary>
	/// Progress callback for a coding run. SetProgressPercent reports processed bytes out of the
	/// total file size.
	/// </summary>
	public interface ICodeProgress
  {
    /// <summary>
    /// Callback progress.
    /// </summary>
    /// <param name="inSize">
    /// Processed input size. -1 means unknown value.
    /// </param>
    /// <param name="outSize">
    /// Processed output size. -1 means unknown value.
    /// </param>
    void SetProgress(Int64 inSize, Int64 outSize);
	void SetProgressPercent(Int64 fileSize,Int64 processSize);

  }

  /// <summary>
  /// Encoder or decoder between two streams. onEnd is optional and may be null.
  /// </summary>
  public interface ICoder
  {
    /// <summary>
    /// Codes streams.
    /// </summary>
    /// <param name="inStream">
    /// input Stream.</param>
    /// <param name="outStream">
    /// output Stream.</param>
    /// <param name="inSize">
    /// input Size. -1 if unknown.</param>
    /// <param name="outSize">
    /// output Size. -1 if unknown.</param>
    /// <param name="progress">
    /// callback progress reference.</param>
    void Code(Stream inStream, Stream outStream,
        Int64 inSize, Int64 outSize, ICodeProgress progress, Action onEnd=null);
  };
}
