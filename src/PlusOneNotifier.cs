/*
 * Tints a text mesh with the given colour and destroys its game object after the block
 * auto-destroy time from Constants; the timer starts only when Init is called.
 */
using System.Collections;
using UnityEngine;

public class PlusOneNotifier : AObject
{
    [SerializeField] private TextMesh _textMesh;

    internal void Init(Color color)
    {
        _textMesh.color = color;
        StartCoroutine(Co_AutoDestroy());
    }
    
    private IEnumerator Co_AutoDestroy()
    {
        yield return new WaitForSeconds(Constants.Blocks.AutoDestroyBlockTime);
        Destroy(gameObject);
    }
}
