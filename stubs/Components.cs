// Stands in for the Unity engine: Transform/RectTransform (world position = parent's + local;
// rotation and scale do not compose) and the blank parts that hold values and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 euler;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get { return euler; } set { euler = Norm(value); } }

        static Vector3 Norm(Vector3 v) { return new Vector3(Mathf.Repeat(v.x, 360), Mathf.Repeat(v.y, 360), Mathf.Repeat(v.z, 360)); }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Vector3 eulerAngles
        {
            get { return parentT == null ? euler : Norm(parentT.eulerAngles + euler); }
            set { localEulerAngles = parentT == null ? value : value - parentT.eulerAngles; }
        }

        public Vector3 forward
        {
            // Only the yaw is used, so forward always lies flat; Unity's forward follows the full
            // rotation.
            get { float y = eulerAngles.y * Mathf.Deg2Rad; return new Vector3((float)Math.Sin(y), 0, (float)Math.Cos(y)); }
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, rot = eulerAngles;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; eulerAngles = rot; }
            if (gameObject.live) Host.AwakeTree(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetAsLastSibling()
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        /// <summary>
        /// Only the position is subtracted; Unity also undoes rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point) { return point - position; }

        internal virtual void CopyFrom(Transform o)
        {
            localPosition = o.localPosition;
            euler = o.euler;
            localScale = o.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        float width = 100, height = 100;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) width = size; else height = size;
        }

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            var r = (RectTransform)o;
            width = r.width;
            height = r.height;
        }
    }

    public class Animator : Behaviour
    {
        public void Rebind() { }
    }

    // No sound device: a source holds its values and never plays.
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Stop() { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
        public CollisionModule collision { get { return new CollisionModule(); } }

        public struct CollisionModule
        {
            /// <summary>
            /// The plane is ignored here; in Unity it makes particles collide with that transform.
            /// </summary>
            public void SetPlane(int index, Transform transform) { }
        }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour { }

    public class TextAsset : Object
    {
        public string text;
    }
}
