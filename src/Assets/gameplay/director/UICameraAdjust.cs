/*
 * Enlarges the orthographic size of the camera on this GameObject when the screen is narrower than
 * the standard aspect ratio. The screen size is read once, in Awake.
 */
using UnityEngine;

public class UICameraAdjust : MonoBehaviour {

	public float standard_width = 1280;
	
	public float standard_height = 720;
	
	/// <summary>
	/// 设备宽度 
	/// </summary>
	private float device_width;
	
	/// <summary>
	/// 设备高度 
	/// </summary>
	private float device_height;
	
	private void Awake()
	{
		device_width = Screen.width;
		device_height = Screen.height;
		
		SetCameraSize();
	}
	
	private void SetCameraSize()
	{
		float orthographicSize = 0;
		
		//计算屏幕宽高比 与正常宽高比
		float t = standard_width / standard_height;
		float d = device_width / device_height;
		
		if(d < t)//当前屏幕宽高比小于 标准的宽高比 要调整拉升 size
		{
			// For a 1024x768 screen, d = 1.333 and t = 1.778, so the size becomes t / d = 1.333.
			// Screens at or wider than the standard ratio keep the camera's size.
			orthographicSize = t / d;
			this.gameObject.GetComponent<Camera>().orthographicSize = orthographicSize;
		}		
	}
}
