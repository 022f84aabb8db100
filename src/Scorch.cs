/*
 * A pooled effect that lives for _time seconds, then stops its GeometryEmitter if there is one,
 * runs the callback and returns itself to the pool. Instantiate takes a copy from SceneResources
 * and resets it, or returns null when the pool yields nothing.
 */
using System;
using UnityEngine;

public class Scorch : AObject {
    [SerializeField] private float _time = 3f;

    private Action _onFinished;

	private float Timer { get; set; }

	private void ResetTimer() {
		Timer = 0;
	}
	
	internal Scorch Instantiate(Vector3 pos, Quaternion rot, Action onFinished = null) {
		
		var item = SceneResources.Pop(gameObject, pos, rot);
		if (item != null) {
			item.SetActive(true);
			var scorch = item.GetComponent<Scorch>();
			scorch._onFinished = onFinished;
			scorch.ResetTimer();
			return scorch;
		}

		return null;
	}

	private void Update () {
		// The Timer < _time guard makes the finishing steps run only once; ResetTimer arms them
		// again when the object is reused.
		if(Timer < _time)
		{
			Timer += Time.deltaTime;
			if(Timer >= _time)
			{
                if (GetComponent<GeometryEmitter>() != null) {
                    GetComponent<GeometryEmitter>().Stop();
                }
                _onFinished?.Invoke();
				Remove();
			}
		}
	}
	
	private void Remove() {
		gameObject.SetActive(false);
        SceneResources.Push(gameObject);
	}
}
