/*
 * Lets the player draw paths with the mouse: pressing starts a new Path under this transform, each
 * physics step while the button is held appends the cursor's world position, and releasing stops
 * appending. Each Path owns a mesh strip and an edge collider, and both are rebuilt from all of
 * its points on every append, so the drawn line is visible and solid. Released paths stay in the
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathDrawer : MonoBehaviour {

    private class Path
    {

        public GameObject GameObject;

        public float TextureWidth = 0.25f;
        public float HorizontalTextureScale = 1f;

        private List<Vector2> _points;

        private Mesh _mesh;
        private MeshRenderer _renderer;
        private MeshFilter _filter;
        private EdgeCollider2D _collider;

        private Vector3[] _vertices;

        public Path()
        {
            GameObject = new GameObject("Path");
            _points = new List<Vector2>();

            _mesh = new Mesh();

            _renderer = GameObject.AddComponent<MeshRenderer>();
            _filter = GameObject.AddComponent<MeshFilter>();
            _filter.mesh = _mesh;

            _collider = GameObject.AddComponent<EdgeCollider2D>();
            // Two points at float.MinValue park the collider far away until the path has two real
            // points.
            _collider.points = new Vector2[] { new Vector2(float.MinValue, float.MinValue), new Vector2(float.MinValue, float.MinValue) };
            

        }

        public void SetMaterial(Material mat)
        {
            _renderer.material = mat;
        }

        public void AddPoint(Vector2 point)
        {
            _points.Add(point);

            // Each point gives two vertices: a top one at the point and a bottom one 2 ×
            // TextureWidth below it, at indices 2k and 2k + 1. With a single point the loop below
            // doesn't run, so both vertices stay at the origin and no triangle is made.
            _vertices = new Vector3[_points.Count * 2];

            for (var i = 1; i < _points.Count; i++)
            {
                if(i == 1)
                {
                    _vertices[i - 1] = _points[i - 1];
                    _vertices[i] = _points[i - 1] - (Vector2.up * TextureWidth * 2);

                    _vertices[i + 1] = _points[i];
                    _vertices[i + 2] = _points[i] - (Vector2.up * TextureWidth * 2);
                }
                else
                {
                    _vertices[i * 2] = _points[i];
                    _vertices[(i * 2) + 1] = _points[i] - (Vector2.up * TextureWidth * 2);
                }
            }

            _mesh.vertices = _vertices;

            // The strip has two fewer triangles than vertices; for two points, vertices 0 to 3
            // give triangles (0, 2, 1) and (1, 2, 3).
            var tris = new int[(_vertices.Length - 2) * 3];

            for (var i = 0; i < _vertices.Length - 2; i++)
            {
                int a = i, b, c = a + 2;

                if (i % 2 > 0) { b = a + 1; }
                else          { b = c; c = a + 1; }

                tris[i * 3    ] = i;
                tris[i * 3 + 1] = b;
                tris[i * 3 + 2] = c;
            }
            _mesh.triangles = tris;

            var uvs = new Vector2[_vertices.Length];
            for(var i = 0; i < uvs.Length; i++)
            {
                // U follows world x divided by HorizontalTextureScale, so the texture tiles along
                // the path; V is 1 on top vertices and 0 on bottom ones.
                uvs[i] = new Vector2(_vertices[i].x / HorizontalTextureScale, (i % 2 > 0) ? 0 : 1);
            }
            _mesh.uv = uvs;

            if (_points.Count > 1)
            {
                _collider.points = _points.ToArray();
            }
        }

        public Vector2 GetLastPoint()
        {
            if (_points.Count < 1) return Vector2.zero;
            else return (_points[_points.Count - 1]);
        }

        public bool IsEmpty()
        {
            return (_points.Count == 0);
        }

    }

    public Material Material;
    public float TextureWidth = 1;
    public float HorizontalTextureScale = 1;

    List<Vector2> _points;
    Path _currentPath;

    float _fixedFrameDistance = 0;

    void Update ()
    {

        if (Input.GetMouseButtonDown(0))
        {
            _currentPath = new Path();
            // The drawer's settings replace the Path defaults before any point is added.
            _currentPath.TextureWidth = TextureWidth;
            _currentPath.HorizontalTextureScale = HorizontalTextureScale;
            _currentPath.GameObject.transform.SetParent(transform);
            _currentPath.SetMaterial(Material);
        }

        if (Input.GetMouseButtonUp(0))
        {
            // Dropping the reference ends the path; its GameObject stays as a child.
            _currentPath = null;
        }
    }

    void FixedUpdate ()
    {
        _fixedFrameDistance = 0;

        if (_currentPath != null && Input.GetMouseButton(0))
        {
            // The z from ScreenToWorldPoint is dropped when the point is converted to Vector2.
            var pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _currentPath.AddPoint(pos);
        }
    }
}
