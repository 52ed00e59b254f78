/*
 * Lets the player draw lines that collide. The start of a touch creates a child object with a
 * LineRenderer and an EdgeCollider2D. While mouse button 0 is held, each physics step appends the
 * pointer's world position. Only the newest NumberOfPoints points are drawn and given to the
 * collider, and releasing the button ends the line.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LineRendererDrawer : MonoBehaviour
{
    public bool IsDrawing { get; private set; }

    /// <summary>
    /// Not read by any script.
    /// </summary>
    public int NumberOfLines = 10;
    public int NumberOfPoints = 100;
    public int CapVertices = 3;
    public int CornerVertices = 3;
    public float LineWidth = 0.2f;
    public Material Material;
    
    private LineRenderer _currentLineRenderer;
    private EdgeCollider2D _currentCollider;
    private Vector2[] _points;
    private Vector3[] _points3d;
    private List<Vector2> _currentList;
    private Vector2 _prevPoint;
    private bool _firstDraw = true;

    private void Update()
    {
        // Clearing the renderer stops FixedUpdate from adding points until the next touch creates
        // a line.
        if (Input.GetMouseButtonUp(0))
        {
            _currentLineRenderer = null;
            IsDrawing = false;
        }
        
        if (Input.touchCount <= 0)
            return;
        
        if (Input.GetTouch(0).phase == TouchPhase.Began)
        {
            CreateNewLine();
            IsDrawing = true;
        }
    }

    private void FixedUpdate()
    {
        if (Input.GetMouseButton(0) && _currentLineRenderer != null)
        {
            var mousePosition = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (_firstDraw)
            {
                // _firstDraw is never set back to true, so only the first line of this component's
                // lifetime gets this extra point 50 units to the left.
                AddPoint(new Vector2(mousePosition.x - 50, mousePosition.y));
                _firstDraw = false;
            }

            AddPoint(mousePosition);
            // A point is added on every physics step while the button is held, even if the pointer
            // has not moved.
            _prevPoint = mousePosition;
        }
    }

    private void CreateNewLine()
    {
        var go = new GameObject("Line");
        _currentLineRenderer = go.AddComponent<LineRenderer>();
        _currentLineRenderer.positionCount = NumberOfPoints;
        _currentLineRenderer.material = Material;
        _currentLineRenderer.numCapVertices = CapVertices;
        _currentLineRenderer.numCornerVertices = CornerVertices;
        _currentLineRenderer.startWidth = LineWidth;
        _currentLineRenderer.endWidth = LineWidth;
        _currentLineRenderer.useWorldSpace = true;
        _currentLineRenderer.SetPositions(new Vector3[NumberOfPoints]);

        _currentCollider = go.AddComponent<EdgeCollider2D>();

        go.transform.SetParent(transform);
        _currentList = new List<Vector2>();
    }

    private void AddPoint(Vector2 point)
    {        
        _currentList.Add(point);

        // Past the cap, only the newest points are kept: with NumberOfPoints 100 and 130 points,
        // indices 30 to 129 are copied.
        if (_currentList.Count <= NumberOfPoints)
            _points = _currentList.ToArray();
        else
        {
            _points = new Vector2[NumberOfPoints];
            _currentList.CopyTo(_currentList.Count - NumberOfPoints, _points,0, NumberOfPoints);
        }

        _points3d = new Vector3[_points.Length];
        for (int i = 0; i < _points.Length; i++)
        {
            // Converting a Vector2 to a Vector3 sets z to 0.
            _points3d[i] = _points[i];
        }

        _currentLineRenderer.positionCount = _points.Length;
        _currentLineRenderer.SetPositions(_points3d);

        // An edge collider needs at least two points, so a single point updates only the renderer.
        if (_points.Length > 1)
            _currentCollider.points = _points;
    }

    /// <summary>
    /// Returns the last pointer position added; it is not cleared when a new line starts.
    /// </summary>
    public Vector2 GetPreviousPoint()
    {
        return _prevPoint;
    }
}
