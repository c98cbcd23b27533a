// Stand-in for the engine (Unity): Transform (position kept local to the parent, no rotation or
// scale applied through the hierarchy) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		private Vector3 _localScale = Vector3.one;
		private Vector3 _eulerAngles;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				bool wasActive = gameObject.activeInHierarchy;
				Vector3 world = position;
				if (_parent != null)
				{
					_parent._children.Remove(this);
				}
				_parent = value;
				if (value != null)
				{
					value._children.Add(this);
				}
				position = world;
				gameObject.ActiveChanged(wasActive);
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
			set { _localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		/// <summary>
		/// This stub keeps exactly the value last set. Unity derives eulerAngles from the rotation
		/// and reads them back within 0 to 360, so setting 370 reads back as 10 there.
		/// </summary>
		public Vector3 eulerAngles
		{
			get { return _eulerAngles; }
			set { _eulerAngles = value; }
		}

		internal void CopyTo(Transform other)
		{
			other._gameObject = _gameObject;
			other._parent = _parent;
			other._children = _children;
			other._localPosition = _localPosition;
			other._localScale = _localScale;
			other._eulerAngles = _eulerAngles;
			if (_parent != null)
			{
				_parent._children[_parent._children.IndexOf(this)] = other;
			}
			foreach (Transform child in _children)
			{
				child._parent = other;
			}
		}
	}

	public class RectTransform : Transform
	{
	}
}
