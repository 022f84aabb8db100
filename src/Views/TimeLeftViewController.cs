using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown: the seconds left, a clock that turns while set, and the low-time effect loaded
/// from Resources at Effects/TimeLeftEmitter.
/// </summary>
public class TimeLeftViewController : ViewController
{
    [SerializeField] private float _rotationSpeed = 90f;

    private Text _time;
    private Transform _clock;
    private GeometryEmitter _emitter;
    private bool _rotating;

    private void Awake()
    {
        _time = AddText("Time");
        _clock = AddChild("Clock").transform;
        _emitter = Instantiate(Resources.Load<GeometryEmitter>("Effects/TimeLeftEmitter"), _clock);
    }

    private void Update()
    {
        if (_rotating)
        {
            _clock.Rotate(new Vector3(0, 0, _rotationSpeed * Time.deltaTime));
        }
    }

    internal void UpdateTime(int seconds)
    {
        _time.text = seconds.ToString();
    }

    internal void SetRotating(bool rotating)
    {
        _rotating = rotating;
    }

    internal void Emit()
    {
        _emitter.Emit();
    }
}
