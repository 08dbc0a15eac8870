/*
 * Plays a sprite-by-sprite animation on an NGUI UISprite by setting its spriteName to FrameName
 * plus the frame index, for example em_0, em_1 and so on. CreateFA instantiates the frame prefab,
 * attaches the FrameData and starts playback. Update then advances one frame whenever more than
 * OffTime seconds have passed since the previous step, going forward or backward according to
 * direction. When a non-looping run passes its last frame, FinishFrame stops play, calls the done
 * callback with its stored parameters and destroys the GameObject.
 */
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{

    public  delegate void AnimationDone(object[] param);

    public delegate void AnimationUpdate(FrameAnimation animation,int frameIndex);

    public event AnimationUpdate onAnimationUpdate;

    private UISprite sprite;

    private AnimationDone OnAnimationDone;
    
    private object[] onAnimationDoneParams;
    
	private FrameData frameData;
	private int frameIndex = 0;
	private float nextTime = 0;
    private bool isPlay = false;

    /// <summary>
    /// 判断播放帧动画的方向，1表示正序，-1表示逆序
    /// </summary>
    private int direction = 1;

	/// <summary>
	/// The constructor is private, so code does not build this with new; instances come from the
	/// prefab that CreateFA instantiates.
	/// </summary>
	private FrameAnimation(){}

    public static FrameAnimation CreateFA(FrameData frameData, Transform parent)
    {
        return CreateFA(frameData, parent, null);
    }

    public static FrameAnimation CreateFA(FrameData frameData,Transform parent,AnimationDone OnAnimationDone,params Object[] onAnimationDoneParams)
    {
        if (frameData == null)
            return null;
        GameObject go = Instantiate(ResourceManager.GetFrameRes(frameData.FrameRes)) as GameObject;
        go.name = frameData.FrameName + "0";
        go.transform.parent = parent;
        go.transform.localScale = new Vector3(1f, 1f, 1f);

        FrameAnimation animation = go.GetComponent<FrameAnimation>();
        animation.SetData(frameData);
        
        // Parameters are kept only together with a callback; a null callback leaves both fields
        // unset.
        if(OnAnimationDone != null)
        {
            animation.OnAnimationDone = OnAnimationDone;
            animation.onAnimationDoneParams = onAnimationDoneParams;
        }
        
        return animation;
        
    }

    public FrameData FrameData
    {
        get
        {
            return frameData;
        }
    }
    

    public int FrameIndex
    {
        get
        {
            return frameIndex;
        }
    }

    public bool Direction
    {
        get
        {
            return direction > 0;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return isPlay;
        }
    }

    public bool Loop
    {
        get
        {
            return frameData.Loop;
        }
    }

    public float TimeScale
    {
        get
        {
            // Total run time divided by 1000. For example, 20 frames with OffTime 0.1 give 2,
            // which returns 0.002.
            float time = frameData.FrameCount * frameData.OffTime;
            return time/1000f;
        }
    }

    public void Destroy()
    {
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        sprite = null;
        frameData = null;
        isPlay = false;
        frameIndex = 0;
        nextTime = 0;
    }

	void Start ()
    {
        sprite = this.GetComponent<UISprite>();
        // Clearing the sprite hides it until Update shows the first frame.
        sprite.spriteName = string.Empty;
	}
	
	private void Update ()
    {
        if(!isPlay)
            return;

        if(sprite == null)
            return;

        if (frameData == null)
            return;
        if (Time.time <= nextTime)
            return;

        //控制方向
        if (direction > 0)
        {
            NextFrame();
        }
        else
        {
            LastFrame();
        }
        // Listeners get the index after the step. Going forward, showing frame 2 passes 3, and a
        // finishing run passes 0 because FinishFrame has reset it.
        if (onAnimationUpdate != null)
            onAnimationUpdate(this, frameIndex);
        // The next step waits OffTime seconds from now, so frames delayed by a slow Update are not
        // made up.
        nextTime = Time.time + frameData.OffTime;


	}

    private void SetData(FrameData frameData)
    {
        this.frameData = frameData;
        isPlay = true;
    }

    public void Play()
    {
        direction = 1;
        isPlay = true;
    }
    public void Pause()
    {
        isPlay = false;
    }

    public void PlayBack()
    {
        direction = -1;
        isPlay = true;
    }


    /// <summary>
    /// Restarts from index 0 without changing direction. When played backward, index 0 is shown and
    /// the next step wraps or finishes.
    /// </summary>
    public void Reset()
    {
        frameIndex = 0;
        isPlay = true;
    }

    public void Stop()
    {
        isPlay = false;
        frameIndex = 0;
    }


    private void LastFrame()
    {
        // Backwards play shows the current index and then decrements, so index 0 is the last frame
        // shown before finishing or wrapping to FrameCount-1. Right after a forward pass it starts
        // at the last frame.
        if(frameIndex == frameData.FrameCount)
            frameIndex--;
        if(frameIndex < 0)
        {
            if(Loop)
                frameIndex = frameData.FrameCount - 1;
            else
            {
                FinishFrame();
                return;
            }
        }

        sprite.spriteName = frameData.FrameName + frameIndex;
        frameIndex--;
    }

    private void NextFrame()
    {
        // frameIndex reaches FrameCount only after the last frame has been shown, so a looping run
        // shows every frame before wrapping to 0. Right after a backward pass it starts at 0.
        if(frameIndex < 0)
            frameIndex = 0;
        if(frameIndex == frameData.FrameCount)
        {
            if(Loop)
                frameIndex = 0;
            else{
                FinishFrame();
                return;
            }   
        }

        sprite.spriteName = frameData.FrameName + frameIndex;
        frameIndex++;
    }


    /// <summary>
    /// Reached only when a non-looping run ends, in either direction. The callback runs before
    /// Destroy, which Unity carries out at the end of the frame.
    /// </summary>
    private void FinishFrame()
    {
        isPlay = false;
        frameIndex = 0;

        if (OnAnimationDone != null)
            OnAnimationDone(onAnimationDoneParams);
        Destroy();
    }
}
