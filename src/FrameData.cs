/*
 * Holds the settings of one frame animation, fixed once a GetFrameData factory returns: the frame
 * count, whether to loop, the resource to instantiate, the sprite name prefix and the seconds
 * between frames. Unset values keep their defaults: no loop, the em_ prefix and 0.1 seconds.
 */
using UnityEngine;

public class FrameData
{
	private int frameCount = 0;
	private bool loop = false;
	private string frameRes = string.Empty;
	private string frameName = "em_";
	private float offTime = 0.1f;
	private FrameData(){}



	public int FrameCount {
		get {
			return frameCount;
		}
	}

	public string FrameRes {
		get {
			return this.frameRes;
		}
	}

	public string FrameName {
		get {
			return this.frameName;
		}
	}

	public float OffTime {
		get {
			return this.offTime;
		}
	}

	public bool Loop {
		get {
			return this.loop;
		}
	}

	/// <summary>
	/// UI层的动画，一定要用UISprite
	/// 帧动画的资源不要使用PDT打包的资源
	/// 具体原因是什么没直接体会到，代码中使用会导致在PDT打包过的资源后面加上_1
	/// spriteName 《----------->  atlas(with()O，require_resources() x)
	/// 这么搞的话会导致帧动画播放时只读取到第一张图
	/// 具体原因不明，可以在FrameAnimation对象添加UITexture和UIRoot尝试，
	/// 在不使用UITexture和UIRoot时只会显示frameName0的资源，但是使用时会正常
	/// </summary>
	/// <returns>The frame data.</returns>
	/// <param name="frameRes">Frame res.</param>
	/// <param name="frameCount">Frame count.</param>
	/// <param name="frameName">Frame name.</param>
	public static FrameData GetFrameData(string frameRes,int frameCount,string frameName)
	{
		// The object initializer can set the private fields because it runs inside the class; loop
		// and offTime keep their defaults here.
		return new FrameData(){frameRes = frameRes,frameCount = frameCount,frameName = frameName};
	}

	public static FrameData GetFrameData(string frameRes, int frameCount, string frameName,bool loop)
	{
		FrameData fd = GetFrameData(frameRes, frameCount, frameName);
		fd.loop = loop;
		return fd;
	}

	public static FrameData GetFrameData(string frameRes, int frameCount, string frameName,float offTime)
	{
		FrameData fd = GetFrameData(frameRes, frameCount, frameName);
		fd.offTime = offTime;
		return fd;
	}

	public static FrameData GetFrameData(string frameRes, int frameCount, string frameName,float offTime,bool loop)
	{
		// Builds on the loop overload, then overwrites offTime, so both settings end up applied.
		FrameData fd = GetFrameData(frameRes, frameCount, frameName,loop);
		fd.offTime = offTime;
		return fd;
	}
}
