using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Net.Sockets;
namespace BerryNet;





public class BerryNet
{
	public BerryNet() { }
	/// <summary>
	/// Ons the post.
	/// </summary>
	/// <returns>The post.</returns>
	/// <param name="url">URL.</param>
	/// <param name="OnResponse">On response.</param>
	/// <param name="OnErrorResponse">On error response.</param>
	/// <param name="GetParams">Get parameters.</param>
	public IEnumerator OnPost(string url, Action<string> OnResponse, 
                          Action<string> OnErrorResponse, 
                          Func<Dictionary<string, string>> GetParams)
	{
		WWWForm form = new WWWForm ();
		Dictionary<string, string> maps = GetParams();
		foreach (string key in maps.Keys)
		{
			form.AddField (key, maps [key]);
		}
		WWW www = new WWW (url, form);
		yield return www;
		if (www.isDone == true) {
			if (www.text != string.Empty) {
				OnResponse(www.text);
			} else {
				//返回www.error信息
				OnErrorResponse(www.error);

			}

		}
	}



	public IEnumerator OnPostBytes(string url, Action<WWW> OnResponse, 
		Action<string> OnErrorResponse,  Func<byte[]> GetParams) 
	{
		// GetParams runs on the coroutine's first step, not when OnPostBytes is called.
		byte[] bytes = GetParams.Invoke ();
		WWW www = new WWW (url, bytes);
		yield return www;
		if (www.isDone == true) {
			// Success here means an empty error, unlike OnPost, so an empty body still reaches
			// OnResponse. The levelfinish handler in GameMain gives zero bytes its own meaning.
			if (string.IsNullOrEmpty(www.error)) {
				Debug.Log ("接受数据包大小：" + www.bytes.Length);
				OnResponse(www);
			} else {
				OnErrorResponse("请求错误！\n"+www.error); //自定义
				Debug.Log (www.error+" "+url);

			}
		}
	}


	/// <summary>
	/// Ons the get.
	/// </summary>
	/// <returns>The get.</returns>
	/// <param name="url">URL.</param>
	/// <param name="OnResponse">On response.</param>
	/// <param name="OnErrorResponse">On error response.</param>
	public IEnumerator OnGet(string url, Action<string> OnResponse, Action<string> OnErrorResponse)
	{
		//an http GET request with a URL that contains the desired variables.

		WWW www = new WWW(url);

		//wait for the request to complete.
		yield return www;
		if (www.isDone == true) {
			if (www.text != string.Empty) {
				OnResponse (www.text);
			} else {
				//返回www.err信息
				OnErrorResponse(www.error);
			}

		}

	}

	/// <summary>
	/// Same rule as OnPostBytes: any reply without an error reaches OnResponse, even an empty one.
	/// </summary>
	public IEnumerator OnGetBytes(string url, Action<WWW> OnResponse, Action<string> OnErrorResponse)
	{
		//an http GET request with a URL that contains the desired variables.
		WWW www = new WWW(url);

		//wait for the request to complete.
		yield return www;
		if (www.isDone == true) {
			if (string.IsNullOrEmpty(www.error)) {
				Debug.Log ("接受数据包大小：" + www.bytes.Length);
				OnResponse(www);
			} else {
				OnErrorResponse("请求错误！\n"+www.error); //自定义
				Debug.Log (www.error);
			}

		}

	}
}
