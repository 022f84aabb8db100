/*
 * Moves this object's transform toward a destination in a coroutine and invokes an optional
 * callback on arrival. While the coroutine runs, SetAutoMovingValue pauses or resumes it and
 * AddAutoMoveSpeed changes its speed.
 */
using System.Collections;
using UnityEngine;

public class AutoMovingObject : MonoBehaviour
{
    private Coroutine _autoMoveCoroutine;
    private System.Action _onFinished;

    private float _autoMoveSpeed = 1f;

    private bool AbleToAutoMove { get; set; }
    
    internal void Init(Vector3 destination, float moveSpeed = 1f, System.Action onFinished = null)
    {
        // Stopping the running coroutine first keeps a single move active, so a new Init replaces
        // the old destination and callback.
        if(_autoMoveCoroutine != null)
            StopCoroutine(_autoMoveCoroutine);
        _onFinished = onFinished;
        _autoMoveCoroutine = StartCoroutine(Co_AutoMove(destination));
        _autoMoveSpeed = moveSpeed;
        SetAutoMovingValue(true);
    }


    private IEnumerator Co_AutoMove(Vector3 destination)
    {
        // Vector3.MoveTowards never overshoots, so the position lands on the destination and the
        // loop ends; while paused it only waits a frame. Example: speed 2 at 0.02 s per frame
        // moves 0.04 units.
        while (gameObject.transform.position != destination)
        {
            if (AbleToAutoMove)
                gameObject.transform.position =
                Vector3.MoveTowards(gameObject.transform.position, destination, Time.deltaTime * _autoMoveSpeed);
            yield return null;
        }
        if (_onFinished != null)
            _onFinished();
    }

    internal void AddAutoMoveSpeed(float value)
    {
        _autoMoveSpeed += value;
    }

    internal void SetAutoMovingValue(bool value)
    {
        AbleToAutoMove= value;
    }
}
