/*
 * Shows a single element badge, reached through the static Instance that Start sets and OnDestroy
 * clears. SetView shows the badge for a positive colour and hides it otherwise. isShow then gates
 * every other method, so calls made while the badge is hidden do nothing. AddImmunoElement turns
 * on the shield background and plays a short scale pulse, while ImmunoBeAttack and
 * ImmunoBeAttackOver set the scale to 1.5 or 1 directly. The process manager's cancel-element and
 * bout-start events hide the shield again.
 */
using UnityEngine;
using Data;
using Holoville.HOTween;

public class ImmunoView : MonoBehaviour
{

    /// <summary>
    /// Scale factor shared by the pulse peak and the attacked state.
    /// </summary>
    private const float tweenParam = 1.5f;

    private static ImmunoView instance;
    public UISprite element;
    public UISprite shieldBg;

    private Transform m_tramsform;

    private bool isShow = false;

    private Sequence immunoTween;

    /// <summary>
    /// Instances come from the scene, and Instance is only set once Start runs, so it is null
    /// before that.
    /// </summary>
    private ImmunoView() { }

    public static ImmunoView Instance
    {
        get {
            return instance;
        }
    }

    private void Start()
    {
        instance = this;
        m_tramsform = transform;

        ProcessManager.Instance.onCancelElement += new ProcessManager.VoidDelegate(onHideImmunoBg);
        ProcessManager.Instance.onBoutStart += new ProcessManager.VoidDelegate(onHideImmunoBg);
    }

    private void onHideImmunoBg() {
        if (!isShow)
            return;
        shieldBg.gameObject.SetActive(false);
    }

    public void SetView(int color) {
        if (color > 0)
        {
            // The sprite name is built from the colour; for example, colour 3 gives element_3.
            element.spriteName = "element_" + color;
            gameObject.SetActive(true);
            shieldBg.gameObject.SetActive(false);
            isShow = true;
        }
        else {
            gameObject.SetActive(false);
            isShow = false;
        }
    }

    public void AddImmunoElement()
    {
        if (!isShow)
            return;
        shieldBg.gameObject.SetActive(true);

        // A pulse still running is stopped and the scale reset to 1 first, so repeated calls
        // restart from normal size.
        if (immunoTween != null)
        {

            if (!immunoTween.isPaused)
            {
                immunoTween.Pause();
            }
            if (!immunoTween.isEmpty)
            {
                immunoTween.Clear();
            }
            m_tramsform.localScale = new Vector3(1, 1, 1);
        }

        immunoTween = new Sequence();

        // Scales up to 1.5 over 0.1s, then back to 1 over 0.15s.
        immunoTween.Append(
        HOTween.To(m_tramsform, 0.1f, new TweenParms()
             .Prop("localScale", new Vector3(tweenParam, tweenParam, tweenParam))
             .Ease(EaseType.EaseOutQuint)
             ));

        immunoTween.Append(
        HOTween.To(m_tramsform, 0.15f, new TweenParms()
             .Prop("localScale", new Vector3(1, 1, 1))
             .Ease(EaseType.EaseInQuart)
             ));

        immunoTween.Play();
    }

    public void ImmunoBeAttack()
    {
        if (!isShow)
            return;
        m_tramsform.localScale = new Vector3(tweenParam, tweenParam, tweenParam);
    }

    public void ImmunoBeAttackOver()
    {
        if (!isShow)
            return;
        m_tramsform.localScale = new Vector3(1, 1, 1);
    }

    private void OnDestroy()
    {
        instance = null;
        m_tramsform = null;

        // The tween is stopped and dropped so it no longer drives this transform.
        if (immunoTween != null) {
            immunoTween.Pause();
            immunoTween.Clear();
            immunoTween = null;
        }
        ProcessManager.Instance.onCancelElement -= new ProcessManager.VoidDelegate(onHideImmunoBg);
        ProcessManager.Instance.onBoutStart -= new ProcessManager.VoidDelegate(onHideImmunoBg);

        isShow = false;
    }
}
