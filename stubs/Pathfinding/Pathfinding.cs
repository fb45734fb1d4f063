// Stand-in for the A* Pathfinding Project's Seeker and Path. There is no navigation graph here, so a
// path crosses open ground: waypoints one unit apart on the straight line to the end. It is delivered
// to the callback on the next frame, as a search finishes later; until then IsDone is false.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
    }

    public class Seeker : MonoBehaviour
    {
        [NonSerialized] Path pending;
        [NonSerialized] OnPathDelegate callback;

        public bool IsDone() => pending == null;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path();
            int steps = Math.Max(1, (int)Math.Ceiling(Vector3.Distance(start, end)));
            for (int i = 0; i <= steps; i++) path.vectorPath.Add(Vector3.Lerp(start, end, (float)i / steps));
            pending = path;
            this.callback = callback;
            return path;
        }

        void Update()
        {
            if (pending == null) return;
            var path = pending;
            pending = null;
            callback?.Invoke(path);
        }
    }
}
