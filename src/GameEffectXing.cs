/*
 * Animates a single scene object that grows, then flies to the m_end position while shrinking, and
 * hides itself afterwards.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameEffectXing : MonoBehaviour {
    private static GameEffectXing instance;

    public Transform m_end;

    private Transform m_transform;

    public static GameEffectXing Instance
    {
        get { return instance; }
    }

    void Start()
    {
        m_transform = transform;
        // The object starts hidden and registers as Instance only in its first Start, which runs
        // only if it is active at load.
        gameObject.SetActive(false);
        instance = this;
    }

    public void PlayEffect(float scale, Vector3 position,ProcessManager.VoidDelegate playDone)
    {
        m_transform.position = position;
        m_transform.localScale = new Vector3(scale, scale);
        Vector3 target = m_end.position;
        Sequence sequence = new Sequence();
        sequence.Append(HOTween.To(m_transform, 0.2f, "localScale", new Vector3(2f,2f)));

		sequence.Append(HOTween.To(m_transform, 0.8f, new TweenParms()
			.Prop("position", target)
			.Prop("localScale", new Vector3(1f,1f))
			.Ease(EaseType.EaseInOutCubic)
		           )
		   );
        // playDone runs after both tweens, one second in total, before the object is hidden again.
        sequence.AppendCallback(delegate
        {
			playDone();
            m_transform.gameObject.SetActive(false);
        });
        gameObject.SetActive(true);
        sequence.Play();

    }

}
