using System; 
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ear-clipping triangulation of a simple polygon whose points are given in order around its
/// outline.
/// </summary>
public class Triangulate {

    public Triangulate() {}

    // epsilon is a small multiplier; less than this and the
    // determinant will be considered near zero, ie, a colinear
    // point set and therefore not a proper simple polygon
    static float EPSILON = 0.0000000001f;

    /// <summary>
    /// Shoelace formula, giving a signed area that is positive for counter-clockwise points.
    /// Example: (0,0),(1,0),(1,1),(0,1) sums to 2 and returns 1. An empty list returns 0.
    /// </summary>
    public static float Area(ref List<Vector2> contour) {
        int n = contour.Count;
        float A = 0.0f;


        // p starts at the last index so that the closing edge, from the last point back to the
        // first, is included.
        for(int p = n - 1, q = 0; q < n; p = q++) {
            A += contour[p].x * contour[q].y - contour[q].x * contour[p].y;
        }

        return (A * 0.5f);
    }

    // InsideTriangle decides if a point P is Inside of the triangle
    // defined by A, B, C.
    public static bool InsideTriangle(float Ax, float Ay, float Bx, float By, float Cx, float Cy, float Px, float Py) {
        float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
        float cCROSSap, bCROSScp, aCROSSbp;

        ax = Cx - Bx;
        ay = Cy - By;
        bx = Ax - Cx;
        by = Ay - Cy;
        cx = Bx - Ax;
        cy = By - Ay;
        apx = Px - Ax;
        apy = Py - Ay;
        bpx = Px - Bx;
        bpy = Py - By;
        cpx = Px - Cx;
        cpy = Py - Cy;

        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // The test assumes A, B, C are counter-clockwise. A point lying exactly on an edge counts
        // as inside.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }

    public static bool Snip(ref List<Vector2> contour, int u, int v, int w, int n, ref List<int> V) {
        int p;
        float Ax, Ay, Bx, By, Cx, Cy, Px, Py;

        Ax = contour[V[u]].x;
        Ay = contour[V[u]].y;

        Bx = contour[V[v]].x;
        By = contour[V[v]].y;

        Cx = contour[V[w]].x;
        Cy = contour[V[w]].y;

        // A corner whose cross product is below EPSILON is rejected. That covers clockwise
        // (reflex) corners in the counter-clockwise order and near-colinear ones.
        if (EPSILON > (Bx - Ax) * (Cy - Ay) - (By - Ay) * (Cx - Ax))
            return false;

        // u, v, w and p are positions in V, not indices into contour.
        for (p = 0; p < n; p++) {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Px = contour[V[p]].x;
            Py = contour[V[p]].y;
            if (InsideTriangle(Ax, Ay, Bx, By, Cx, Cy, Px, Py))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Process the specified points and returns triangles in result, also returns is contour is clockwise
    /// </summary>
    /// <param name="contour"> Points </param>
    /// <param name="result"> Array of triangles (vertex positions as indexes) </param>
    /// <param name="counterClockwise">True if polygon is counter clockwise, false if clockwise</param>
    public static bool Process(ref List<Vector2> contour, ref List<int> result, out bool counterClockwise) {
        counterClockwise = false;
        /* allocate and initialize list of Vertices in polygon */
        int n = contour.Count;
        //if you pass less than 3 points...
        if (n < 3) {
            return false;
        }

        List<int> V = new List<int>();

        /* we want a counter-clockwise polygon in V */
        if (0.0f < Area(ref contour)) {
            counterClockwise = true;
            for (int v = 0; v < n; v++)
                V.Add(v);
        } else {
            for(int v = 0; v < n; v++)
                V.Add((n - 1) - v);
        }

        int nv = n;

        /*  remove nv - 2 Vertices, creating 1 triangle every time */
        int count = 2 * nv;   /* error detection */

        int previous = nv - 1;

        for (int v = nv - 1; nv > 2; ) {
            /* if we loop, it is probably a non-simple polygon */
            if ((count--) <= 0) {
                //** Triangulate: ERROR - probable bad polygon!
                return false;
            }


            /* three consecutive vertices in current polygon, <u,v,w> */
            int u = previous;
            // Wrap-around, so the last vertex is followed by the first.
            if (nv <= u) u = 0;     /* previous */
            previous = u + 1;
            v = previous;
            if (nv <= v) v = 0;     /* new v    */
            int next = v + 1;
            if (nv <= next) next = 0;     /* next     */

            if (Snip(ref contour, u, v, next, nv, ref V)) {
                int a, b, c, s, t;

                /* true names of the vertices */
                a = V[u];
                b = V[v];
                c = V[next];

                // Triangles are appended in c, b, a order, the reverse of V's order. The list is
                // never cleared, so on a false return any triangles found so far remain in it.
                result.Add(c);
                result.Add(b);
                result.Add(a);

                /* remove v from remaining polygon */
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];
                
                nv--;

                /* resest error detection counter */
                count = 2 * nv;
            }
        }

        return true;
    }

}
