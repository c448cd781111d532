using UnityEngine;

/// <summary>
/// Receives download events. Progress is given as current out of gross.
/// </summary>
public interface IDownLoading {
	/// <summary>
	/// 下载进度
	/// </summary>
	/// <param name="current">Current.</param>
	/// <param name="gross">Gross.</param>
	void OnProgressChange (float current, float gross);

	/// <summary>
	/// 下载结束
	/// </summary>
	void OnDownLoadComplete ();

	/// <summary>
	/// 下载出错
	/// </summary>
	/// <param name="error">Error.</param>
	void OnError (string error);
}
