/*
 * Editor gizmo helpers: one draws a circle outline as a ring of line segments, the other draws a
 * line with a two-stroke arrowhead at its end.
 */
using UnityEngine;

namespace PigeonCoopToolkit.Utillities
{
    public static class GizmosExtra
    {

        public static void GizmosDrawCircle(Vector3 position, Vector3 up, float size, int divisions)
        {
            // This is the first point on the ring, up*size turned 90 degrees about X; for up
            // (0,1,0) and size 2 it is (0,0,2).
            Vector3 _edge = Quaternion.Euler(90f, 0f, 0f) * (up * size);

            for (int i = 0; i < divisions; i++)
            {
                // Each step turns the point by 360/divisions degrees about up; with 4 divisions
                // that is 90 degrees, giving four segments, and with 0 divisions nothing is drawn.
                Vector3 _nextEdge = Quaternion.AngleAxis(360f / divisions, up) * _edge;
                Gizmos.DrawLine(position + _edge, position + _nextEdge);
                _edge = _nextEdge;
            }
        }

        public static void GizmosDrawArrow(Vector3 from, Vector3 to, float arrowSize)
        {
            Gizmos.DrawLine(from, to);
            Vector3 _arrowStart = to - from;
            _arrowStart = _arrowStart.normalized * arrowSize;

            // The two arrowhead strokes run back from the tip, along the direction turned by +45
            // and -45 degrees about Z, each arrowSize long.
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0f, 0f, 45f) * _arrowStart));
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0f, 0f, -45f) * _arrowStart));
        }
    }
}
