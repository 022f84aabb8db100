/*
 * From Awake onward, endlessly tweens a target's local y back and forth between the minimum and
 * maximum values with DOTween, each leg taking _duration seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class RandomYPositionAnimation : AObject
{
    [SerializeField] private Transform _gameObjectToModify;
    [SerializeField] private float _minYValue;
    [SerializeField] private float _maxYValue;
    [SerializeField] private float _duration;

    private void Awake()
    {
        StartCoroutine(ChangeYValue());
    }
  
    private IEnumerator ChangeYValue()
    {
        while (true)
        {
            _gameObjectToModify.DOLocalMoveY(_minYValue, _duration);
            // Waiting the same duration lets each tween finish before the next starts; with a
            // duration of 1, a full cycle takes 2 seconds.
            yield return new WaitForSeconds(_duration);
            _gameObjectToModify.DOLocalMoveY(_maxYValue, _duration);
            yield return new WaitForSeconds(_duration);
        }
    }
}
