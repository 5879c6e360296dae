// Stand-in for Unity's BoundsInt (engine stand-in): an integer box given by position and size, with allPositionsWithin.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct BoundsInt : IEquatable<BoundsInt>
    {
        private Vector3Int m_Position;
        private Vector3Int m_Size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            m_Position = position;
            m_Size = size;
        }

        public BoundsInt(int xMin, int yMin, int zMin, int sizeX, int sizeY, int sizeZ)
        {
            m_Position = new Vector3Int(xMin, yMin, zMin);
            m_Size = new Vector3Int(sizeX, sizeY, sizeZ);
        }

        public Vector3Int size { get { return m_Size; } set { m_Size = value; } }
        /// <summary>
        /// min, xMin, yMin and zMin always give position, and max and its parts always give
        /// position + size, even when size is negative. Unity takes the smaller and the larger of
        /// the two corners instead.
        /// </summary>
        public Vector3Int min { get { return m_Position; } }
        public Vector3Int max { get { return m_Position + m_Size; } }
        public int xMin { get { return m_Position.x; } }
        public int yMin { get { return m_Position.y; } }
        public int zMin { get { return m_Position.z; } }
        public int xMax { get { return m_Position.x + m_Size.x; } }
        public int yMax { get { return m_Position.y + m_Size.y; } }
        public int zMax { get { return m_Position.z + m_Size.z; } }

        public bool Contains(Vector3Int p)
        {
            return p.x >= xMin && p.y >= yMin && p.z >= zMin && p.x < xMax && p.y < yMax && p.z < zMax;
        }

        public PositionEnumerator allPositionsWithin { get { return new PositionEnumerator(min, max); } }

        public struct PositionEnumerator : IEnumerator<Vector3Int>
        {
            private readonly Vector3Int _min;
            private readonly Vector3Int _max;
            private Vector3Int _current;

            public PositionEnumerator(Vector3Int min, Vector3Int max)
            {
                _min = min;
                _max = max;
                _current = min;
                _current.x--;
            }

            public PositionEnumerator GetEnumerator() { return this; }

            public Vector3Int Current { get { return _current; } }
            object IEnumerator.Current { get { return _current; } }

            public bool MoveNext()
            {
                if (_min.x >= _max.x || _min.y >= _max.y || _min.z >= _max.z || _current.z >= _max.z)
                {
                    return false;
                }
                _current.x++;
                if (_current.x >= _max.x)
                {
                    _current.x = _min.x;
                    _current.y++;
                    if (_current.y >= _max.y)
                    {
                        _current.y = _min.y;
                        _current.z++;
                    }
                }
                return _current.z < _max.z;
            }

            public void Reset()
            {
                _current = _min;
                _current.x--;
            }

            public void Dispose()
            {
            }
        }

        public static bool operator ==(BoundsInt a, BoundsInt b) { return a.m_Position == b.m_Position && a.m_Size == b.m_Size; }
        public static bool operator !=(BoundsInt a, BoundsInt b) { return !(a == b); }

        public bool Equals(BoundsInt other) { return this == other; }
        public override bool Equals(object other) { return other is BoundsInt b && Equals(b); }
        public override int GetHashCode() { return HashCode.Combine(m_Position, m_Size); }

        public override string ToString()
        {
            return "Position: " + m_Position + ", Size: " + m_Size;
        }
    }
}
