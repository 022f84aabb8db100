/*
 * Builds a grid of sprite renderers at edit time. It clones the template renderer once per sprite,
 * then places the clones row by row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScorchCreator : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> _sprites;

    [SerializeField]
    private SpriteRenderer _renderer;

    [SerializeField]
    private int _rowsCount = 8;

    private readonly List<SpriteRenderer> _renderers = new List<SpriteRenderer>();

    [ContextMenu("Create")]
    public void CreateScorch()
    {
        foreach (var sprite in _sprites)
        {
            var renderer = Instantiate(_renderer, transform);
            renderer.gameObject.SetActive(true);
            renderer.sprite = sprite;
            _renderers.Add(renderer);
        }

        for (int y = 0; y < _rowsCount; y++)
        {
            for (int x = 0; x < _rowsCount; x++)
            {
                // Cells are 0.125 apart, starting at (-0.425, 0.425). With 8 rows, x = 7 gives
                // -0.425 + 0.875 = 0.45.
                var position = new Vector3(-0.425f + 0.125f * x, 0.425f - 0.125f * y, 0);
                // This needs at least rowsCount squared renderers, which is 64 for 8 rows.
                _renderers[x + y * _rowsCount].transform.localPosition = position;
            }
        }
    }

    [ContextMenu("Clear")]
    public void ClearList()
    {
        foreach (var renderer in _renderers)
        {
            // DestroyImmediate is used because this runs from the editor context menu.
            DestroyImmediate(renderer.gameObject);
        }

        _renderers.Clear();
    }
}
