using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.UI {

//------------------------------------------------------------------------------
/// <summary>
/// Index of the named parts of a UI prefab. A name is looked up in the serialized index
/// first, then as a path below this object ("a/b"), then as a name anywhere below it.
/// </summary>
[AddComponentMenu("Samurai/UI/Control Indexer")]
public class cMbUIControlIndexer : MonoBehaviour
{
	[Serializable]
	public class cIndex
	{
		public string name;
		public GameObject gameObject;
	}

	/// <summary>
	/// The serialized table of parts.
	/// </summary>
	public cIndex[] index = new cIndex[0];

	private Dictionary<string, GameObject> m_cache = new Dictionary<string, GameObject>();

	//----------------------------------------------------------------------------
	public GameObject getGameObject( string name )
	{
		if( string.IsNullOrEmpty( name ) ) {
			return null;
		}
		GameObject obj;
		if( m_cache.TryGetValue( name, out obj ) && obj != null ) {
			return obj;
		}
		obj = null;
		if( index != null ) {
			foreach( cIndex i in index ) {
				if( i != null && i.name == name && i.gameObject != null ) {
					obj = i.gameObject;
					break;
				}
			}
		}
		if( obj == null ) {
			Transform t = transform.Find( name );
			if( t != null ) {
				obj = t.gameObject;
			}
		}
		if( obj == null && name.IndexOf( '/' ) < 0 ) {
			obj = CSTransform.SearchObjectFromName( gameObject, name );
		}
		if( obj != null ) {
			m_cache[name] = obj;
		}
		return obj;
	}

	public T getComponent<T>( string name ) where T : Component
	{
		GameObject obj = getGameObject( name );
		return ( obj != null ) ? obj.GetComponent<T>() : null;
	}

	public T getUIController<T>( string name ) where T : aMbUIControl
	{
		return getComponent<T>( name );
	}
}

}
