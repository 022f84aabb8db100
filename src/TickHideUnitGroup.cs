/*
 * Swaps which of two unit groups is active every _switchTime seconds, starting with the first
 * group on. At the default 0.6 s the groups swap at 0.6 s, 1.2 s and so on. Each TickHide call
 * schedules the next call with the opposite value through a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TickHideUnitGroup : MonoBehaviour
{
    [SerializeField] private List<CubeUnit> _firstGroupList;
    [SerializeField] private List<CubeUnit> _secoundGroupList;

    [SerializeField] private float _switchTime = 0.6f;

    private void Awake()
    {
        TickHide(true);
    }

    private void TickHide(bool tick)
    {
        SwitchUnitsInList(_firstGroupList, tick);
        SwitchUnitsInList(_secoundGroupList, !tick);

        // The chain continues only while this component runs coroutines; nothing else restarts it.
        StartCoroutine(Co_Wait(_switchTime, () => TickHide(!tick)));
    }

    private static void SwitchUnitsInList(IEnumerable<CubeUnit> list, bool state)
    {
        foreach (CubeUnit unit in list)
        {
            unit.ChangeCubeState(state);
        }
    }
    
    private IEnumerator Co_Wait(float time, System.Action onFinished)
    {
        yield return new WaitForSeconds(time);
        onFinished();
    }
}
