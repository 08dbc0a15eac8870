/*
 * Wraps a Spine SkeletonAnimation so callers can switch animations by name and get one-shot
 * callbacks. ChangeAnimation always plays on track 0. For a non-looping request it subscribes
 * SAComplete, which either hands the finished name to a stored completion callback or falls back
 * to defaultAnimation, destroying the GameObject when that animation is missing. Spine events are
 * routed through SAnimationEvent to a stored event callback that fires once and is then cleared.
 * When no defaultAnimation is set, Start fills it in from the animation already playing.
 */
using UnityEngine;
using System;
using Spine;

public  class BFSpineAnimation : MonoBehaviour
{

    public string defaultAnimation;
    public SkeletonAnimation sAnimation;

	/// <summary>
	/// Applied as the local scale in Start unless all three components are zero, and passed to
	/// GetBonePos when locating bones.
	/// </summary>
	public Vector3 animationScale;

    public delegate void SpineAnimationEvent(string animationName, Bone bone, object[] objects);

    public delegate void SpineAnimationComplete(string animationName);

    private SpineAnimationEvent animationEvent;
    private object[] animationEventParams;

    private SpineAnimationComplete animationComplete;
    /// <summary>
    /// Whether the current animation loops, as ChangeAnimation was asked; Reset keeps it.
    /// </summary>
    private bool isLoop = true;



    public string AnimationName
    {
        get {  
            if (sAnimation == null)
                return null; 
            return sAnimation.AnimationName; 
        }
    }

    void Start()
    {


        if(animationScale.x != 0 || animationScale.y != 0 || animationScale.z != 0)
            this.transform.localScale = animationScale;



        // An empty or whitespace name falls back to the animation already playing, which
        // SAComplete and a failed ChangeAnimation later return to.
        if (defaultAnimation == null || defaultAnimation.Trim() == string.Empty)
            defaultAnimation = AnimationName;


        sAnimation.state.Event += SAnimationEvent;


    }

    void OnDestroy()
    {
        sAnimation.state.Event -= SAnimationEvent;
        sAnimation.state.Complete -= SAComplete;
      

        animationEvent = null;
        animationEventParams = null;
        animationComplete = null;
    }


    public void Destroy()
    {
        Destroy(this.gameObject);
    }


    public  Bone GetBoneByName(string name){
          return sAnimation.skeleton.FindBone(name);
    }

	public Vector3 GetBonePosByNGUI(Vector3 pos, string boneName){
		Bone bone = GetBoneByName(boneName);
		return GetBonePosByNGUI (pos, bone);
	}


	public Vector3 GetBonePosByNGUI(Vector3 pos, Bone bone){
						
		Vector3 p = pos.GetBonePos (bone, this.animationScale);						
		p = p.GetNGUIPosByWorldPos (SceneManager.Instance.MainCamera, GameControler.Instance.UICamera);		
		return p;	
	}

    public const string UI_HEAD = "ui_head";
    public const string UI_SKILL = "ui_skill";
    public const string UI_HIT = "ui_hit";

    private void SAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (animationEvent == null)
            return;
        // The animation name is taken from the track that raised the event. The event's string
        // value names the bone to report, and the ui_skill bone is used when no bone has that
        // name.
        string name = state.GetCurrent(trackIndex).Animation.Name;

        var nowBone = GetBoneByName(e.String);
        if (nowBone == null)
            nowBone = GetBoneByName(UI_SKILL);

        animationEvent(name, nowBone, animationEventParams);

        // Cleared after the first event, so a callback passed to ChangeAnimation sees at most one
        // event.
        animationEvent = null;
        animationEventParams = null;
    }
    private void SAComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (animationComplete == null)
        {
          
            // With no completion callback, a finished one-shot animation returns to the default,
            // or the whole GameObject is destroyed when there is no usable default.
            if (defaultAnimation == null || sAnimation.state.Data.SkeletonData.FindAnimation(defaultAnimation) == null)
                Destroy();
            else
                ChangeAnimation(defaultAnimation);
        }
        else
        {
            string name = state.GetCurrent(trackIndex).Animation.Name;
            animationComplete(name);
            animationComplete = null;
        }
    }

    public bool ChangeAnimation(string animation)
    {
        return ChangeAnimation(animation, true);
    }

    public bool ChangeAnimation(string animation, SpineAnimationComplete complete)
    {
        bool b = ChangeAnimation(animation,false);
        if (b)
            animationComplete = complete;
        return b;
    }

    public bool ChangeAnimation(string animation, bool loop)
    {
        return ChangeAnimation(animation, loop, null, new object[] { });
    }



    public bool ChangeAnimation(string animation,bool loop, SpineAnimationEvent animationEvent,params object[] objects)
    {
        if (sAnimation == null)
            return false;

        // Asking for the animation already playing returns false and leaves the loop flag,
        // subscriptions and callbacks as they were.
        if (AnimationName == animation)
            return false;

        if (this.sAnimation.state.Data.SkeletonData.FindAnimation(animation) == null)
        {
            // An unknown name switches to the looping default when it exists, but the call still
            // reports false, so ChangeAnimation(name, complete) stores no callback.
            if (defaultAnimation == null || sAnimation.state.Data.SkeletonData.FindAnimation(defaultAnimation) == null)
                return false;
            else
                ChangeAnimation(defaultAnimation);
            return false; 
        }

        // The track is always set looping; a one-shot request is ended by SAComplete on the first
        // Complete event instead of by Spine.
        this.sAnimation.state.SetAnimation(0, animation, true);

        // Removing before adding keeps SAComplete subscribed at most once, however often the
        // animation changes.
        sAnimation.state.Complete -= SAComplete;
        if (!loop)
            sAnimation.state.Complete += SAComplete;
        isLoop = loop;

        this.animationEvent = animationEvent;
        this.animationEventParams = objects;
        return true;
    }
    

    public bool Reset()
    {
        if (sAnimation == null)
            return false;

        string animationName = AnimationName;
        sAnimation.Reset();
        this.sAnimation.state.SetAnimation(0, animationName, true);
        // A one-shot animation keeps its single SAComplete subscription; a looping one has none.
        sAnimation.state.Complete -= SAComplete;
        if (!isLoop)
            sAnimation.state.Complete += SAComplete;
        return true;
    }




}
