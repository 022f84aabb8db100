/*
 * Splits each frame's time into three phases and shows their running averages in an on-screen box.
 * A stopwatch restarts at the end of every frame. The helper's Update stamps when updates begin,
 * and LateUpdate stamps when rendering begins. The end-of-frame coroutine then reads the total and
 * turns the stamps into millisecond spans. OnGUI feeds each span into its own 256-slot average and
 * draws the results.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using UnityEngine;

public class FpsCounter : MonoBehaviour {
  long _totalTicks;
  long _renderStartTicks;
  long _updateStartTicks;

  float _totalTime;
  float _renderTime;
  float _updateTime;
  float _otherTime;

  readonly Stopwatch _stopwatch = new Stopwatch();

  readonly Average _totalAverage = new Average(256);
  readonly Average _renderAverage = new Average(256);
  readonly Average _updateAverage = new Average(256);
  readonly Average _otherAverage = new Average(256);

  private IEnumerator Start() {
    // The counter survives scene loads. The helper's FpsCounter link is set here, before that
    // helper's first Update can run.
    DontDestroyOnLoad(gameObject);
    var counterHelper = gameObject.AddComponent<FpsCounterHelper>();
    counterHelper.FpsCounter = this;

    while (true) {
      yield return new WaitForEndOfFrame();
      // The total is read before Reset so it covers the whole previous frame. On the first pass
      // the stopwatch has not started yet, so every span is zero.
      _totalTicks = _stopwatch.ElapsedTicks;

      _stopwatch.Reset();
      _stopwatch.Start();

      // A stopwatch tick is 1 / Stopwatch.Frequency seconds.
      var ticksPerMillisecond = Stopwatch.Frequency / 1000f;
      // With a frequency of 10,000,000, ticksPerMillisecond is 10,000, so 166,667 ticks become
      // about 16.67 ms.
      _totalTime = _totalTicks / ticksPerMillisecond;
      // The three spans tile the frame: end of frame to the helper's Update is "other", from there
      // to LateUpdate is "update", and LateUpdate to the end of the frame is "render".
      _renderTime = (_totalTicks - _renderStartTicks) / ticksPerMillisecond;
      _updateTime = (_renderStartTicks - _updateStartTicks) / ticksPerMillisecond;
      _otherTime = _updateStartTicks / ticksPerMillisecond;
    }
  }

  private void LateUpdate() {
    _renderStartTicks = _stopwatch.ElapsedTicks;
  }

  public void SetUpdateStartTicks() {
    _updateStartTicks = _stopwatch.ElapsedTicks;
  }

  public class Average {
    private readonly int _bufferSize;
    private readonly float[] _values;

    private int _currentIndex;
    private int _count;
    private float _sum;

    public Average(int bufferSize = 256) {
      _bufferSize = bufferSize;
      _values = new float[_bufferSize];
    }

    /// <summary>
    /// Keeps a running sum by subtracting the slot's old value as the new one goes in. Unused slots
    /// hold zero, so the sum stays exact before the buffer fills. Adding 10, 20 and 30 gives sum
    /// 60, count 3 and result 20; the count stops growing at the buffer size.
    /// </summary>
    public float Add(float newValue) {
      var delta = newValue - _values[_currentIndex];
      _values[_currentIndex] = newValue;
      _sum += delta;

      _currentIndex++;
      _currentIndex %= _bufferSize;

      if (_count < _bufferSize) {
        _count++;
      }

      return _sum / _count;
    }

    public float GetCurrent() {
      return _sum / _count;
    }
  }

  public void OnGUI() {
    Rect r = new Rect(Screen.width - 175, 20, 175, 30);

    // Background
    {
      var rr = r;
      rr.height = 30 * 6;
      GUI.Box(rr, string.Empty);
    }

    GUI.color = UnityEngine.Color.yellow;
    GUI.Label(r, string.Format("Fixed and stuff: {0:0.00} ms", _otherAverage.Add(_otherTime)));
    r.y += 30;
    GUI.Label(r, string.Format("Update: {0:0.00} ms", _updateAverage.Add(_updateTime)));
    r.y += 30;
    GUI.Label(r, string.Format("Render and stuff: {0:0.00} ms", _renderAverage.Add(_renderTime)));
    r.y += 60;
    GUI.Label(r, string.Format("Total: {0:0.00} ms", _totalAverage.Add(_totalTime)));
    r.y += 30;
    // Reads the average without adding, since Total was pushed just above; an average of 16.67 ms
    // shows as 60 FPS.
    GUI.Label(r, string.Format("FPS: {0:0}", 1000f / _totalAverage.GetCurrent()));
  }
}


public class FpsCounterHelper : MonoBehaviour {
  public FpsCounter FpsCounter;

  void Update() {
    FpsCounter.SetUpdateStartTicks();
  }
}
