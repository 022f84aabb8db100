/*
 * Trigger collider that, only while armed by SetDeathOnEnterStatus, kills any PlayerUnit entering
 * it and shows a short dust burst when it meets a CubeUnit.
 */
using System.Collections;
using UnityEngine;

public class Fist : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _dust;

    [SerializeField]
    private Transform _groundCheck;

    private ParticleSystem _instantiatedDust;
    /// <summary>
    /// Creates the dust instance on first use and reuses it afterwards; it starts inactive until a
    /// hit shows it.
    /// </summary>
    private ParticleSystem InstantiatedDust
    {
        get
        {
            if (_instantiatedDust == null)
            {
                _instantiatedDust = Instantiate(_dust);
                _instantiatedDust.gameObject.SetActive(false);
            }
            return _instantiatedDust;
        }
    }

    private bool _active;

    public void SetDeathOnEnterStatus(bool status)
    {
        _active = status;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (!_active)
        {
            return;
        }

        var player = col.GetComponent<PlayerUnit>();
        // The null-conditional call skips colliders that carry no PlayerUnit.
        player?.Death(null);

        var unit = col.GetComponent<CubeUnit>();
        if (unit != null)
        {
            // Dust is placed at the ground-check point raised by 0.2, not at the cube that was
            // hit.
            StartCoroutine(Co_StartDustAnimation(_groundCheck.position + new Vector3(0, 0.2f, 0)));
        }
    }

    private IEnumerator Co_StartDustAnimation(Vector3 unitPosition)
    {
        InstantiatedDust.gameObject.SetActive(true);
        InstantiatedDust.transform.position = unitPosition;
        yield return new WaitForSeconds(0.4f);
        InstantiatedDust.gameObject.SetActive(false);
    }
}
