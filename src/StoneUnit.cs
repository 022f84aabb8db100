/*
 * Makes a stone cube that never breaks from hits, and shows its tutorial message only on the first
 * hit ever. Moving the cube can also schedule a delayed fall once the cube is on screen.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class StoneUnit : CubeUnit
{
    /// <summary>
    /// One static generator is shared by every stone, so their auto-fall delays come from a single
    /// sequence.
    /// </summary>
    private static readonly System.Random Random = new System.Random();
    
    [SerializeField] private AutoFallType _autoFall;
    
    private BeardyMessageViewController BeardyMessage { get; set; }

    /// <summary>
    /// Does not call the base, so damage only shows feedback; the progress flag is saved so the
    /// tutorial stays shown just once across sessions.
    /// </summary>
    public override void GetDamage(float damage)
    {
        if (BeardyMessage == null && !GameProgress.Data.HitStoneAlready)
        {
            BeardyMessage = ViewControllerExtensions.InstantiateViewController<BeardyMessageViewController>();
            ViewManager.Instance.AddViewController(BeardyMessage);
            BeardyMessage.Init(BeardyMessageType.STONE_CUBE_TUTORIAL);

            GameProgress.Data.HitStoneAlready = true;
            GameProgress.Save();
        }

        _view.Vibration(transform);
        
        SoundManager.PlaySFX(SoundManager.LoadFromGroup(Constants.Audio.StoneDiggingGroup));
    }

    public override void Move(Vector3 movementDirection)
    {
        base.Move(movementDirection);

        if (_ableToFall)
            return;

        if (_autoFall == AutoFallType.None)
            return;

        // Checks the collider bounds against the main camera's frustum, so only stones in view
        // start the timer.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        if (GeometryUtility.TestPlanesAABB(planes, _collider.bounds))
        {
            StartCoroutine(Co_AutoFall());
        }
    }
    
    private IEnumerator Co_AutoFall()
    {
        // The delay is drawn with bounds 0 and MaximumAutoFallTime, which staggers stones that
        // become visible together.
        float autoFallTime = RandomExtensions.GetRandomFloat(Random,0, Constants.Blocks.MaximumAutoFallTime);
        yield return new WaitForSeconds(autoFallTime);
        _ableToFall = true;
    }
}
