/*
 * Fades the colors of child particle renderers from a start color to an end color over a fixed
 * time. Start gathers the MeshRenderer and CanvasRenderer of each child GEColorParticle once.
 * ResetComponent restores the start color, and each UpdateComponent call advances the blend by a
 * frame delta and reports whether the effect is still running.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GEColorComponent : GEComponent {

    [SerializeField]
    private GEColorParticle[] particles;

    [SerializeField]
    private float _emitTime = 0.5f;

    [SerializeField]
    private bool _isOneShot = true;
    [SerializeField]
    private Color _startColor = Color.white;
    [SerializeField]
    private Color endColor = new Color(0.25f, 0.25f, 0.25f, 1);

    private float Timer {
        get; set;
    }

    private List<MeshRenderer> MeshRenderers {
        get; set;
    }

    private List<CanvasRenderer> CanvasRenderers {
        get; set;
    }

    private void Start () {
        // This replaces any particles assigned in the inspector with the children found when Start
        // runs.
        particles = GetComponentsInChildren<GEColorParticle> ();
        MeshRenderers = new List<MeshRenderer> ();
        CanvasRenderers = new List<CanvasRenderer> ();
        foreach (GEColorParticle part in particles) {
            if (part.GetComponent<MeshRenderer> () != null) {
                MeshRenderers.Add (part.GetComponent<MeshRenderer> ());
            }
            if (part.GetComponent<CanvasRenderer> () != null) {
                CanvasRenderers.Add (part.GetComponent<CanvasRenderer> ());
            }
        }
    }

    public override void InitComponent () {

    }

    public override void ResetComponent () {
        Timer = 0;
        // The lists stay null until Start has run, so a reset before that only zeroes the timer.
        if (MeshRenderers != null) {
            foreach (MeshRenderer meshRenderer in MeshRenderers) {
                meshRenderer.material.color = _startColor;
            }
        }
        if (CanvasRenderers != null) {
            foreach (CanvasRenderer canvasRenderer in CanvasRenderers) {
                canvasRenderer.SetColor (_startColor);
            }
        }
    }

    public override bool UpdateComponent (float deltaTime) {
        if (Timer < _emitTime) {
            Timer += deltaTime;
            if (MeshRenderers != null) {
                foreach (MeshRenderer meshRenderer in MeshRenderers) {
                    // The last step can push Timer past _emitTime, but Color.Lerp clamps t to
                    // 0..1: Timer 0.6 with _emitTime 0.5 gives endColor.
                    meshRenderer.material.color = Color.Lerp (_startColor, endColor, Timer / _emitTime);
                }
            }
            if (CanvasRenderers != null) {
                foreach (CanvasRenderer canvasRenderer in CanvasRenderers) {
                    canvasRenderer.SetColor (Color.Lerp (_startColor, endColor, Timer / _emitTime));
                }
            }
            return true;
        } else {
            // A one-shot returns false once the time is up. A looping one zeroes the timer, so the
            // next call blends again from near the start color.
            if (_isOneShot) {
                return false;
            } else {
                Timer = 0;
                return true;
            }
        }
    }

}
