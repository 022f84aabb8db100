/*
 * Drives an endless slam cycle started in Awake: wait the cooldown, shake the brick for 0.2 s,
 * play the fist sound, pause 0.75 s, then arm the Fist and play the slam for _slamDuration before
 * disarming it.
 */
using System.Collections;
using UnityEngine;

public class FistUnit : Unit
{
    [SerializeField]
    private Fist _fist;

    [SerializeField]
    private Animator _shakeBrickAnimator;

    [SerializeField]
    private Animator _fistAnimator;

    [SerializeField]
    private float _cooldown = 2.0f;

    [SerializeField]
    private float _slamDuration = 0.5f;

    private void Awake()
    {
        StartCoroutine(Co_Cooldown());
    }

    private IEnumerator Co_Cooldown()
    {
        while (true)
        {
            yield return new WaitForSeconds(_cooldown);
            _shakeBrickAnimator.SetBool("Shake", true);
            yield return new WaitForSeconds(0.2f);

            SoundManager.PlaySFX(
                Resources.Load<AudioClip>("Audio/SFX/Other/fist"));               

            _shakeBrickAnimator.SetBool("Shake", false);
            yield return new WaitForSeconds(0.75f);
            // Arming just before the Slam animation and disarming after it limits kills to the
            // slam window; with defaults one cycle takes 2 + 0.2 + 0.75 + 0.5 = 3.45 s.
            _fist.SetDeathOnEnterStatus(true);
            _fistAnimator.SetBool("Slam", true);
            yield return new WaitForSeconds(_slamDuration);            
            _fist.SetDeathOnEnterStatus(false);
            _fistAnimator.SetBool("Slam", false);

            
        }
    }
}
