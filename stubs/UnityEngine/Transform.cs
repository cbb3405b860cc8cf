// Stand-in for Unity's Transform and RectTransform: a parent/child hierarchy with local and
// world position, rotation and scale. Every GameObject carries a RectTransform here, so UI code
// that asks for one finds it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();
        Vector3 _LocalPosition;
        Quaternion _LocalRotation = Quaternion.identity;
        Vector3 _LocalScale = Vector3.one;

        public Transform parent { get => _Parent; set => SetParent(value); }
        public Transform root => _Parent == null ? this : _Parent.root;
        public int childCount => _Children.Count;
        public Transform GetChild(int index) => _Children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _Parent)) return;
            Vector3 pos = position; Quaternion rot = rotation;
            _Parent?._Children.Remove(this);
            _Parent = p;
            p?._Children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
            StandIn.Reparented(gameObject);
        }

        public Vector3 localPosition { get => _LocalPosition; set => _LocalPosition = value; }
        public Quaternion localRotation { get => _LocalRotation; set => _LocalRotation = value; }
        public Vector3 localScale { get => _LocalScale; set => _LocalScale = value; }
        Vector3 lossyScale => _Parent == null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale);

        public Vector3 position
        {
            get => _Parent == null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition);
            set => _LocalPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _Parent == null ? _LocalRotation : _Parent.rotation * _LocalRotation;
            set => _LocalRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
        }
        public Vector3 forward => rotation * Vector3.forward;

        Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            sizeDelta = vertical ? new Vector2(sizeDelta.x, size) : new Vector2(size, sizeDelta.y);
            float p = edge == Edge.Top || edge == Edge.Right ? -inset - size / 2 : inset + size / 2;
            anchoredPosition = vertical ? new Vector2(anchoredPosition.x, p) : new Vector2(p, anchoredPosition.y);
        }    }
}
