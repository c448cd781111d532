/*
 * Static helpers for snapping UI values and for mapping between world, screen and canvas
 * coordinates. SplitNumToRange produces evenly spaced stops from 0 to 1, and LimitDistence snaps a
 * value to the nearest of them. The conversion methods turn a screen position into a fraction of
 * the screen, then scale it by the parent Canvas's RectTransform sizeDelta, so they need
 * Camera.main and a Canvas above the given transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUIUtils
{
	public HUIUtils() {
	
	}

	/// <summary>
	/// 均分一个范围内。count个节点的值
	/// </summary>
	public static float[] SplitNumToRange(int count)
	{
		// Needs count of at least 2: count 5 gives step 0.25 and stops {0, 0.25, 0.5, 0.75, 1}.
		float step=1f/(count-1);
		float[] range=new float[count];
		for (int i=0;i<range.Length;i++)
			range[i]=i*step;
		return range;
	}

	/// <summary>
	/// 计算离点points最近的值
	/// </summary>
	/// <param name="num"></param>
	/// <param name="points"></param>
	/// <returns></returns>
	public static float LimitDistence(float num,float[] points)
	{
		// Nearest starts at 1, so a point replaces index 0 only when it is closer than 1; an empty
		// array throws on the final index.
		float nearest=1f,distance=nearest;
		int index=0;
		for(int i=0;i<points.Length;i++)
		{
			// Example: num 0.6 against {0, 0.25, 0.5, 0.75, 1} picks 0.5, at distance 0.1, over
			// 0.75, at 0.15.
			distance=Mathf.Abs(points[i]-num);
			if(distance<nearest)
			{
				nearest=distance;
				index=i;
			}
		}
		return points[index];
	}


	/// <summary>
	/// 世界坐标转UI坐标
	/// </summary>
	/// <returns>The to UI.</returns>
	/// <param name="rectTransform"> RectTransform 物体自身组件 也就是当前需要转换到的图片</param>
	/// <param name="pos">目标物体的世界坐标</param>
	public static Vector3 WordToScreen(RectTransform rectTransform, Vector3 pos) {
		//通过摄像机将世界坐标转换为屏幕坐标
		Vector3 screenPos = Camera.main.WorldToScreenPoint (pos);

		//求出屏幕坐标与屏幕宽高的比值
		float x = screenPos.x / Screen.width;
		// For an on-screen point, x and y are fractions from 0 to 1 measured from the bottom-left
		// corner.
		float y = screenPos.y / Screen.height;

		//获取当前画布的宽高
		Vector3 canvasSize = rectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;

		// The z value is copied from the world position, not from the screen depth.
		return new Vector3(x*canvasSize.x,y*canvasSize.y,pos.z);

	}


	public static Vector3 ScreenToWord(Vector3 pos){
		// ScreenToWorldPoint reads pos.z as the distance from the camera, so z 0 on a perspective
		// camera returns the camera's own position.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint (pos);
Debug.LogError(pos+"-" + worldPos);
		return worldPos;
	}

	/// <summary>
	/// 未经过scale变换的
	/// 屏幕坐标转换为UGUI坐标实现（没有经过Canvas的Scale变换）
	///  在UGUI中的RectTransform 的右下角点（1,0）  宽高都为（1,1） 其余中心点，四个角均为（0.5,0.5）
	///
	/// UGUI的坐标 是根据屏幕左下角点（0,0）为起点计算的
	/// </summary>
	public static Vector2 ScaleUIPosition(RectTransform rectTransform,Vector2 pos){
		float x = pos.x / Screen.width;
		float y = pos.y / Screen.height;
		//获取当前画布的宽高
		Vector3 canvasSize = rectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;


		// The Vector3 converts implicitly to the Vector2 return type and drops z.
		return new Vector3 (x * canvasSize.x, y * canvasSize.y);
	}
}
