/*
 * A button that pulses between scale 1 and 1.1 in a LeanTween ping-pong loop. Show pops it in from
 * scale zero with an overshoot ease, then starts the pulse. Pressing stops every tween on the
 * object, and releasing restarts the pulse. The pulse can also start automatically in Start when
 * m_PlayPingpong is set.
 */
using UnityEngine;

public class SceneNextButton : CCButton
{
    [SerializeField]
    private bool m_PlayPingpong = false;

    protected override void Start()
    {
        base.Start();

        if (m_PlayPingpong)
        {
            this.PlayPingpong();
        }
    }

    public void Show()
    {
        this.gameObject.SetActive(true);

        transform.localScale = Vector3.zero;
        // The pulse begins only after this one-second pop-in completes.
        LeanTween.scale(this.gameObject, (Vector3.one * 1.0f), 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(this.PlayPingpong);

        CCLoad.LoadGameObject("particle_getfree", this.transform, true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void PlayPingpong()
    {
        // The scale is reset to 1 first, so the pulse always starts from rest size, even after an
        // interrupted pop-in or press.
        transform.localScale = Vector3.one;

        // This cancels any running tween on the object, so a new pulse never stacks on an old one.
        LeanTween.cancel(this.gameObject);
        LeanTween.scale(this.gameObject, (Vector3.one * 1.1f), 1f).setLoopPingPong();
    }

    protected override void OnButtonPress(bool press)
    {
        base.OnButtonPress(press);

        // While the button is held, the scale stays wherever the cancelled tween left it.
        LeanTween.cancel(this.gameObject);

        if (!press)
        {
            this.PlayPingpong();
        }
    }
}
