using System;
using UnityEngine;

namespace Samurai {

//------------------------------------------------------------------------------
/// <summary>
/// GameObject / Transform helpers (also usable as extension methods). Every helper accepts a
/// null (or destroyed) object and then does nothing.
/// </summary>
public static class CSTransform
{
	//----------------------------------------------------------------------------
	// Active

	/// <summary>
	/// SetActive only when the object exists and the state changes.
	/// </summary>
	public static void SetSafeActive( this GameObject obj, bool flag )
	{
		if( obj == null ) {
			return;
		}
		if( obj.activeSelf != flag ) {
			obj.SetActive( flag );
		}
	}

	public static void SetSafeActive( this Component com, bool flag )
	{
		if( com == null ) {
			return;
		}
		SetSafeActive( com.gameObject, flag );
	}

	public static void SafeSetActive( this GameObject obj, bool flag )
	{
		SetSafeActive( obj, flag );
	}

	public static void SafeSetActive( this Component com, bool flag )
	{
		SetSafeActive( com, flag );
	}

	//----------------------------------------------------------------------------
	// Components

	/// <summary>
	/// The component, or null when the object is missing.
	/// </summary>
	public static T GetSafeComponent<T>( this GameObject obj ) where T : Component
	{
		if( obj == null ) {
			return null;
		}
		return obj.GetComponent<T>();
	}

	//----------------------------------------------------------------------------
	// Hierarchy

	/// <summary>
	/// The parent object, or null.
	/// </summary>
	public static GameObject GetParent( this GameObject obj )
	{
		if( obj == null ) {
			return null;
		}
		Transform parent = obj.transform.parent;
		// A part made up straight under a placeholder prefab (not on disk) has no holder known: the part stands for its
		// holder (hiding a button's holder hides the button, not the whole prefab).
		if( parent != null && obj.isPlaceholder && parent.gameObject.isPlaceholder && ( parent.parent == null || !parent.parent.gameObject.isPlaceholder ) ) {
			return obj;
		}
		return ( parent != null ) ? parent.gameObject : null;
	}

	/// <summary>
	/// Parents the object keeping its local position, rotation and scale.
	/// </summary>
	/// <param name="changeLayer">Take the parent's layer (with the children).</param>
	public static void SetParentNoChangeLocalTransform( this GameObject obj, GameObject parent, bool changeLayer = false )
	{
		if( obj == null ) {
			return;
		}
		Transform t = obj.transform;
		Vector3 pos = t.localPosition;
		Quaternion rot = t.localRotation;
		Vector3 scale = t.localScale;
		t.parent = ( parent != null ) ? parent.transform : null;
		t.localPosition = pos;
		t.localRotation = rot;
		t.localScale = scale;
		if( changeLayer && parent != null ) {
			ChangeLayerWithChildren( obj, parent.layer );
		}
	}

	/// <summary>
	/// Parents the object keeping its place in the world.
	/// </summary>
	public static void SetParent( GameObject obj, GameObject parent, bool changeLayer = false )
	{
		if( obj == null ) {
			return;
		}
		obj.transform.parent = ( parent != null ) ? parent.transform : null;
		if( changeLayer && parent != null ) {
			ChangeLayerWithChildren( obj, parent.layer );
		}
	}

	/// <summary>
	/// Parents the object and resets its local transform.
	/// </summary>
	public static void SetParentAndResetTransform( GameObject obj, GameObject parent, bool changeLayer = false )
	{
		if( obj == null ) {
			return;
		}
		Transform t = obj.transform;
		t.parent = ( parent != null ) ? parent.transform : null;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if( changeLayer && parent != null ) {
			ChangeLayerWithChildren( obj, parent.layer );
		}
	}

	/// <summary>
	/// Sets the layer of the object and all its descendants.
	/// </summary>
	public static void ChangeLayerWithChildren( GameObject obj, int layer )
	{
		GameObjectRecursiveProcessFromParent( obj, delegate( GameObject go ) {
			go.layer = layer;
		});
	}

	public static void ChangeLayerWithChildren( GameObject obj, eLayer layer )
	{
		ChangeLayerWithChildren( obj, (int)layer );
	}

	/// <summary>
	/// Runs the action on the object and every descendant.
	/// </summary>
	public static void GameObjectRecursiveProcessFromParent( GameObject obj, Action<GameObject> action )
	{
		if( obj == null ) {
			return;
		}
		action( obj );
		Transform t = obj.transform;
		for( int i = 0; i < t.childCount; ++i ) {
			GameObjectRecursiveProcessFromParent( t.GetChild( i ).gameObject, action );
		}
	}

	/// <summary>
	/// The first descendant (depth first) with the name, or null.
	/// </summary>
	public static GameObject SearchObjectFromName( GameObject obj, string name )
	{
		GameObject found = SearchDescendant( obj, name );
		// A placeholder (an asset that is not on disk) makes the missing child, as its transform.Find does.
		if( found == null && obj != null && obj.isPlaceholder ) {
			Transform made = obj.transform.Find( name );
			if( made != null ) found = made.gameObject;
		}
		return found;
	}

	static GameObject SearchDescendant( GameObject obj, string name )
	{
		if( obj == null ) {
			return null;
		}
		Transform t = obj.transform;
		for( int i = 0; i < t.childCount; ++i ) {
			Transform child = t.GetChild( i );
			if( child.name == name ) {
				return child.gameObject;
			}
			GameObject found = SearchDescendant( child.gameObject, name );
			if( found != null ) {
				return found;
			}
		}
		// Not below: a direct child by Find (null as well in Unity; a placeholder prefab makes the child).
		Transform direct = t.Find( name );
		return ( direct != null ) ? direct.gameObject : null;
	}

	/// <summary>
	/// The direct child with the name, or null.
	/// </summary>
	public static GameObject SearchObjectChildFromName( GameObject obj, string name )
	{
		if( obj == null ) {
			return null;
		}
		Transform t = obj.transform;
		for( int i = 0; i < t.childCount; ++i ) {
			Transform child = t.GetChild( i );
			if( child.name == name ) {
				return child.gameObject;
			}
		}
		return null;
	}

	//----------------------------------------------------------------------------
	// Local position

	public static void SetLocalX( Transform t, float x )
	{
		if( t == null ) {
			return;
		}
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	public static void SetLocalY( Transform t, float y )
	{
		if( t == null ) {
			return;
		}
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}

	public static void SetLocalZ( Transform t, float z )
	{
		if( t == null ) {
			return;
		}
		Vector3 pos = t.localPosition;
		pos.z = z;
		t.localPosition = pos;
	}
}

}
