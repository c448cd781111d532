/*
 * Three interfaces: set coder properties from ID and value arrays, write coder properties to a
 * stream, set decoder properties from bytes.
 */
using System.IO;

namespace SevenZip
{
	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}

	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(Stream outStream);
	}
	
	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}

}
