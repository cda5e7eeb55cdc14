/*
 * Static helpers that create objects and return them or one of their components. Prefabs come
 * either as a reference or as a Resources path. The SpawnLocal variants parent the new object to
 * an anchor and set its local position, while Spawn leaves it unparented at a world position.
 */
using System;
using UnityEngine;

public static class CreationHelper
{
	public static T SpawnScriptInstance<T>(Transform anchor) where T : Component
	{
		// The new object is named after the component type's full name.
		GameObject gameObject = new GameObject(typeof(T).ToString());
		gameObject.transform.parent = anchor;
		return gameObject.AddComponent<T>();
	}

	public static GameObject SpawnLocal(UnityEngine.Object prefab, Transform anchor, Vector3 pos = default(Vector3))
	{
		// If the prefab isn't a GameObject, the cast gives null and the next transform access
		// throws.
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		// With a null anchor the object stays at the scene root, so its local position equals its
		// world position.
		if (anchor != null)
		{
			gameObject.transform.parent = anchor;
		}
		gameObject.transform.localPosition = pos;
		return gameObject;
	}

	public static GameObject SpawnLocal(string prefabPath, Transform anchor, Vector3 pos = default(Vector3))
	{
		UnityEngine.Object prefab = Resources.Load(prefabPath);
		return CreationHelper.SpawnLocal(prefab, anchor, pos);
	}

	public static T SpawnLocal<T>(UnityEngine.Object prefab, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
	{
		// GetComponent returns null when the spawned object lacks that component.
		return CreationHelper.SpawnLocal(prefab, anchor, pos).GetComponent<T>();
	}

	public static T SpawnLocal<T>(string prefabPath, Transform anchor, Vector3 pos = default(Vector3)) where T : Component
	{
		return CreationHelper.SpawnLocal(prefabPath, anchor, pos).GetComponent<T>();
	}

	public static T Spawn<T>(string prefabPath, Vector3 pos = default(Vector3)) where T : Component
	{
		UnityEngine.Object prefab = Resources.Load(prefabPath);
		return CreationHelper.Spawn<T>(prefab, pos);
	}

	public static T Spawn<T>(UnityEngine.Object prefab, Vector3 pos = default(Vector3)) where T : Component
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
		gameObject.transform.position = pos;
		return gameObject.GetComponent<T>();
	}
}
