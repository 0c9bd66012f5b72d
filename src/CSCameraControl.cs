/*
 * Moves the camera in an endless idle drift and jumps it to preset positions on request. Every
 * frame it keeps the main character turned toward the camera. Start begins the drift. MoveIn stops
 * whichever coroutine m_MoveCoroutine holds, tweens to preset index and then restarts the drift
 * from there. The movescale value set by MoveIn controls how far the drift goes.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class CSCameraControl : GameView
{
    /// <summary>
    /// m_CameraPos and m_CameraAngel are read in parallel by MoveIn's index, so both need an entry
    /// for every index used.
    /// </summary>
    [SerializeField]
    private Vector3[] m_CameraPos;
    [SerializeField]
    private Vector3[] m_CameraAngel;


    [Inject]
    public CCCharacterManager m_CharacterManager { get; set; }

    private Coroutine m_MoveCoroutine;
    [SerializeField]
    float movescale = 0.5f;
    protected override void Start()
    {
        base.Start();

        m_MoveCoroutine = StartCoroutine(showCameraAni());
    }

    void Update()
    {
        // Copying the character's own y keeps LookAt level. The character turns toward the camera
        // only around the vertical axis and never tilts up or down.
        var tmpPos = transform.position;
        tmpPos.y = m_CharacterManager.MainCharacter.transform.position.y;
        m_CharacterManager.MainCharacter.transform.LookAt(tmpPos);
    }

    IEnumerator showCameraAni()
    {
        // Each step tweens an offset of 0.3 × movescale over 5 seconds. With movescale 0.5 that
        // offset is 0.15 units. The step then waits the same 5 seconds. Across the six steps the
        // x, y and z offsets each sum to zero, so a full pass comes back to its starting point.
        // Offsets are taken from the position at the moment each tween starts.
        while (true)
        {
            LeanTween.moveX(gameObject, transform.position.x + 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z + 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.3f * movescale, 5);
            LeanTween.moveY(gameObject, transform.position.y + 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z - 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.3f * movescale, 5);
            LeanTween.moveY(gameObject, transform.position.y - 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z - 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x + 0.3f * movescale, 5);
            LeanTween.moveY(gameObject, transform.position.y - 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z + 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x + 0.3f * movescale, 5);
            LeanTween.moveY(gameObject, transform.position.y + 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z + 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.3f * movescale, 5);
            LeanTween.moveZ(gameObject, transform.position.z - 0.3f * movescale, 5);
            yield return new WaitForSeconds(5f);
        }
    }

    public void MoveIn(int index)
    {
        if(m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
            m_MoveCoroutine = null;
        }

        m_MoveCoroutine = StartCoroutine(MoveInAction(index));
    }

    private IEnumerator MoveInAction(int index)
    {
        // Preset 0 drifts at 0.5 and every other preset at the smaller 0.25.
        if (index == 0)
        {
            movescale = 0.5f;
        }
        else
        {
            movescale = 0.25f;
        }
        float time = 0.8f;
        // Preset 1 takes 1.2 seconds and all others take 0.8.
        if(index == 1)
        {
            time += 0.4f;
        }
        CCAction.Stop(gameObject);
        CCAction.MoveLocal(gameObject, m_CameraPos[index], time, LeanTweenType.easeInOutSine);
        CCAction.RotateTo(gameObject, m_CameraAngel[index], time, LeanTweenType.easeInOutSine);

        // Waiting the tween time means the drift restarts only after the camera reaches the
        // preset.
        yield return new WaitForSeconds(time);

        m_MoveCoroutine = StartCoroutine(showCameraAni());
    }
}
