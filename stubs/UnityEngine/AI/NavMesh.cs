// Stand-in for Unity's NavMesh: walkable areas are boxes the host declares; a path is complete within one area.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        public NavMeshPath()
        {
            status = NavMeshPathStatus.PathInvalid;
        }

        public NavMeshPathStatus status { get; internal set; }
    }

    public static class NavMesh
    {
        private const float HeightTolerance = 2f;

        private static readonly List<Bounds> _Areas = new List<Bounds>();

        // Host-facing: declares one walkable area.
        public static void AddArea(Bounds area)
        {
            _Areas.Add(area);
        }

        // Host-facing: forgets every area (the engine calls it on reset and on each scene load).
        public static void ClearAreas()
        {
            _Areas.Clear();
        }

        /// <summary>
        /// areaMask is ignored here; Unity only walks areas whose bit is set in it, and it also
        /// fills the path's corners.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathInvalid;
            bool onSource = false;
            bool onTarget = false;
            foreach (Bounds area in _Areas)
            {
                bool source = isOn(area, sourcePosition);
                bool target = isOn(area, targetPosition);
                if (source && target)
                {
                    path.status = NavMeshPathStatus.PathComplete;
                    return true;
                }
                onSource |= source;
                onTarget |= target;
            }
            // Ends on two separate boxes give PathPartial here, whether or not the boxes touch.
            if (onSource && onTarget)
            {
                path.status = NavMeshPathStatus.PathPartial;
                return true;
            }
            return false;
        }

        private static bool isOn(Bounds area, Vector3 p)
        {
            Vector3 min = area.min;
            Vector3 max = area.max;
            return p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z
                && p.y >= min.y - HeightTolerance && p.y <= max.y + HeightTolerance;
        }
    }
}
